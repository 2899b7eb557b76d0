/*
 * User control with two dependency properties: a Header string whose default is the literal
 * "Header", and a Fill brush whose default is black. Both CLR wrappers forward straight to
 * GetValue and SetValue.
 */
using Caliburn.Micro;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Controls
{
    public partial class GroupLine : UserControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(GroupLine), new PropertyMetadata("Header"));
        /// <summary>
        /// Brushes.Black is a frozen, shared brush, so it can serve as the one default value for
        /// every instance.
        /// </summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(GroupLine), new PropertyMetadata(Brushes.Black));

        public GroupLine()
        {
            InitializeComponent();
        }

        public string Header
        {
            get
            {
                return (string)this.GetValue(HeaderProperty);
            }
            set
            {
                this.SetValue(HeaderProperty, value);
            }
        }

        public Brush Fill
        {
            get
            {
                return (Brush)this.GetValue(FillProperty);
            }
            set
            {
                this.SetValue(FillProperty, value);
            }
        }
    }
}
