/*
 * Defines a user control that exposes three dependency properties, a hosted RadGridView, a
 * search-bar visibility and a message string, so that they can be set or bound from markup. Each
 * CLR property only forwards to GetValue and SetValue, so bindings, styles and code all read and
 * write the same stored value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows;
using Telerik.Windows.Data;
using Telerik.Windows.Controls;
using AlreTraServiceSystem.DomainModel;
using ClientServer;
using AlreTraCommon;

namespace Controls
{
    public partial class GridViewMasked : UserControl
    {
        /// <summary>
        /// Registered with null metadata, so GridView reads as null until a grid is assigned.
        /// </summary>
        public static readonly DependencyProperty GridViewProperty = DependencyProperty.Register("GridView", typeof(RadGridView), typeof(GridViewMasked), null);
        /// <summary>
        /// Defaults to Visible, so the search bar shows unless a caller collapses it.
        /// </summary>
        public static readonly DependencyProperty SearchBarVisibilityProperty = DependencyProperty.Register("SearchBarVisibility", typeof(Visibility), typeof(GridViewMasked), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Defaults to string.Empty rather than null, so a binding that never sets it gets empty
        /// text.
        /// </summary>
        public static readonly DependencyProperty MessageTextProperty = DependencyProperty.Register("MessageText", typeof(string), typeof(GridViewMasked), new PropertyMetadata(string.Empty));

        public GridViewMasked()
        {
            InitializeComponent();
        }

        public RadGridView GridView
        {
            get
            {
                return (RadGridView)this.GetValue(GridViewProperty);
            }
            set
            {
                this.SetValue(GridViewProperty, value);
            }
        }

        public Visibility SearchBarVisibility
        {
            get
            {
                return (Visibility)this.GetValue(SearchBarVisibilityProperty);
            }
            set
            {
                this.SetValue(SearchBarVisibilityProperty, value);
            }
        }

        public string MessageText
        {
            get
            {
                return (string)this.GetValue(MessageTextProperty);
            }
            set
            {
                this.SetValue(MessageTextProperty, value);
            }
        }
    }
}
