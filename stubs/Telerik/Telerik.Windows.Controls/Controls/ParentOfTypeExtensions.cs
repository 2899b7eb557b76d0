// Stand-in for Telerik UI for WPF (not served): the ParentOfType<T>() extension of Telerik.Windows.Controls.
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public static class ParentOfTypeExtensions
    {
        /// <summary>The nearest ancestor of type T, up the visual tree (the logical tree where there is no visual parent); null when none.</summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element == null ? null : getParent(element);
            while (current != null)
            {
                var found = current as T;
                if (found != null)
                {
                    return found;
                }
                current = getParent(current);
            }
            return null;
        }

        private static DependencyObject getParent(DependencyObject element)
        {
            DependencyObject parent = null;
            if (element is Visual)
            {
                parent = VisualTreeHelper.GetParent(element);
            }
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
