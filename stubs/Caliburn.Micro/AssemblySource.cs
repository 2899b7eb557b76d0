// Stand-in for Caliburn.Micro 1.x (not served): the program's assemblies, where views are looked up and
// which AppBootstrapper hands to MEF.
using System.Collections.ObjectModel;
using System.Reflection;

namespace Caliburn.Micro
{
    public static class AssemblySource
    {
        public static readonly ObservableCollection<Assembly> Instance = new ObservableCollection<Assembly>();
    }
}
