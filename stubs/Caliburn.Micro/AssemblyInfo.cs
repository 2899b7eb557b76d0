// Stand-in for Caliburn.Micro 1.x (not served): maps the XAML namespace http://www.caliburnproject.org
// (used as xmlns:cal) to this assembly's Caliburn.Micro namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]
