/*
 * Wraps a labelled text field as a user control whose header, text, text width, unit label and
 * read-only flag are dependency properties, so XAML and bindings drive what it shows; the
 * code-behind only registers them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Controls
{
    public partial class DataField : UserControl
    {
        public DataField()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(DataField), new PropertyMetadata(string.Empty));
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Text binds two-way by default, so a plain binding on it writes edits back to the source
        /// without Mode=TwoWay; the other properties here bind one-way unless told otherwise.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DataField), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The width of the text box; 170 by default.
        /// </summary>
        public static readonly DependencyProperty DataWidthProperty = DependencyProperty.Register("DataWidth", typeof(int), typeof(DataField), new PropertyMetadata(170));
        public int DataWidth
        {
            get { return (int)GetValue(DataWidthProperty); }
            set { SetValue(DataWidthProperty, value); }
        }

        public static readonly DependencyProperty UnitStringProperty = DependencyProperty.Register("UnitString", typeof(string), typeof(DataField), new PropertyMetadata(string.Empty));
        public string UnitString
        {
            get { return (string)GetValue(UnitStringProperty); }
            set { SetValue(UnitStringProperty, value); }
        }

        /// <summary>
        /// A field is read-only unless IsReadOnly is set to false, since the registered default is
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(DataField), new PropertyMetadata(true));
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
    }
}
