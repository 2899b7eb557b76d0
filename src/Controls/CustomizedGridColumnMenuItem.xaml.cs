/*
 * A Telerik menu item that keeps a list of the customizable bound columns of an attached
 * RadGridView. Each time GridView is assigned, the change callback rebuilds that list from the
 * grid's columns. The Columns property hands the same observable collection to bindings, so they
 * see each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using Attach;

namespace Controls
{
    /// <summary>
    /// 自定义菜单
    /// </summary>
    public partial class CustomizedGridColumnMenuItem : Telerik.Windows.Controls.RadMenuItem 
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomizedGridColumnMenuItem()
        {
            this.InitializeComponent();
        }

        
        /// <summary>
        /// One instance is kept for the item's whole lifetime; it is cleared and refilled rather
        /// than replaced, so bindings to Columns stay attached.
        /// </summary>
        private ObservableCollection<GridViewBoundColumnBase> _columns = new ObservableCollection<GridViewBoundColumnBase>();

        /// <summary>
        /// 依赖属性
        /// </summary>
        public static readonly System.Windows.DependencyProperty GridViewProperty =
            System.Windows.DependencyProperty.Register("GridView", typeof(RadGridView),
            typeof(CustomizedGridColumnMenuItem), new System.Windows.PropertyMetadata(onChanged));

        /// <summary>
        /// GridView
        /// </summary>
        public RadGridView GridView
        {
            get { return (RadGridView)GetValue(GridViewProperty); }
            set { SetValue(GridViewProperty, value); }
        }

        /// <summary>
        /// 依赖属性变化
        /// </summary>
        private static void onChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var o = d as CustomizedGridColumnMenuItem;
            if (null == o.GridView)
            {
                o._columns.Clear();
                return;
            }

            // The list reflects the grid's columns at the moment GridView is set; columns added to
            // the grid later are not picked up.
            o._columns.Clear();
            bool? result;
            foreach (var c in o.GridView.Columns)
            {
                // If CanCustom holds something other than a bool, the cast yields null and the
                // column is treated as allowed.
                result = c.GetValue(GridViewHelper.CanCustomProperty) as Nullable<bool>;
                // Unset CanCustom counts as allowed; only an explicit false hides a column from
                // the menu. The menu lists bound columns only.
                if ((!result.HasValue || result.Value) && c is GridViewBoundColumnBase)
                {
                    o._columns.Add(c as GridViewBoundColumnBase);
                }
            }
        }

        /// <summary>
        /// 暴露的Columns
        /// </summary>
        public IEnumerable<GridViewBoundColumnBase> Columns
        {
            get
            {
                return this._columns;
            }
        }
    }
}
