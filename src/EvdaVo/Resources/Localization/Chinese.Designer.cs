#region

using System;

#endregion

namespace EvdaVo.Resources.Localization
{
    using System.Reflection;

    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Chinese
    {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Chinese()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    var temp = new global::System.Resources.ResourceManager("EvdaVo.Resources.Localization.Chinese", typeof(Chinese).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查找类似 自动隐藏 的本地化字符串。
        /// </summary>
        internal static string Auto_hide
        {
            get
            {
                return ResourceManager.GetString("Auto_hide", resourceCulture);
            }
        }

        /// <summary>
        ///   查找 System.Byte[] 类型的本地化资源。
        /// </summary>
        internal static byte[] closedhand
        {
            get
            {
                object obj = ResourceManager.GetObject("closedhand", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   查找类似 可停靠 的本地化字符串。
        /// </summary>
        internal static string Dockable
        {
            get
            {
                return ResourceManager.GetString("Dockable", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 停靠/浮动 的本地化字符串。
        /// </summary>
        internal static string DockingFloating
        {
            get
            {
                return ResourceManager.GetString("DockingFloating", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 浮动 的本地化字符串。
        /// </summary>
        internal static string Floating
        {
            get
            {
                return ResourceManager.GetString("Floating", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 清除筛选器 的本地化字符串。
        /// </summary>
        internal static string GridViewClearFilter
        {
            get
            {
                return ResourceManager.GetString("GridViewClearFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 筛选器 的本地化字符串。
        /// </summary>
        internal static string GridViewFilter
        {
            get
            {
                return ResourceManager.GetString("GridViewFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 而且 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterAnd
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterAnd", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 包含 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterContains
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterContains", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不包含 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterDoesNotContain
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterDoesNotContain", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 结束于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterEndsWith
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterEndsWith", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 包含于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsContainedIn
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsContainedIn", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 为空 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsEmpty
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 等于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsEqualTo
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsEqualTo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 大于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsGreaterThan
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsGreaterThan", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 大于等于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsGreaterThanOrEqualTo
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsGreaterThanOrEqualTo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 小于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsLessThan
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsLessThan", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 小于等于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsLessThanOrEqualTo
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsLessThanOrEqualTo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 没有包含于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsNotContainedIn
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsNotContainedIn", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不为空 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsNotEmpty
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsNotEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不等于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsNotEqualTo
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsNotEqualTo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不为 null 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsNotNull
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsNotNull", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 为 null 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterIsNull
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterIsNull", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 区分大小写 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterMatchCase
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterMatchCase", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 或者 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterOr
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterOr", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 全部选中 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterSelectAll
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterSelectAll", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 显示值为以下值的行: 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterShowRowsWithValueThat
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterShowRowsWithValueThat", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 开始于 的本地化字符串。
        /// </summary>
        internal static string GridViewFilterStartsWith
        {
            get
            {
                return ResourceManager.GetString("GridViewFilterStartsWith", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Drag a column header here to group by that column 的本地化字符串。
        /// </summary>
        internal static string GridViewGroupPanelText
        {
            get
            {
                return ResourceManager.GetString("GridViewGroupPanelText", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 组排序: 的本地化字符串。
        /// </summary>
        internal static string GridViewGroupPanelTopTextGrouped
        {
            get
            {
                return ResourceManager.GetString("GridViewGroupPanelTopTextGrouped", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 隐藏 的本地化字符串。
        /// </summary>
        internal static string Hide
        {
            get
            {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }

        /// <summary>
        ///   查找 System.Byte[] 类型的本地化资源。
        /// </summary>
        internal static byte[] openhand
        {
            get
            {
                object obj = ResourceManager.GetObject("openhand", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   查找类似 文档 的本地化字符串。
        /// </summary>
        internal static string Tabbed_document
        {
            get
            {
                return ResourceManager.GetString("Tabbed_document", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 请把您要加入分组的对象拖到这里 的本地化字符串。
        /// </summary>
        internal static string TreeViewDropIn
        {
            get
            {
                return ResourceManager.GetString("TreeViewDropIn", resourceCulture);
            }
        }
    }
}
