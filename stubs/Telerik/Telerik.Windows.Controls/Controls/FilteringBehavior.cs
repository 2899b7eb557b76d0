// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.FilteringBehavior, the base of a
// behaviour that picks the items of an auto-complete box matching its search text, and TextSearchMode.
// A plain class (no PresentationFramework field or base): VehicleFilteringBehavior derives from it and is
// tested under Mono.
using System.Collections;
using System.Collections.Generic;

namespace Telerik.Windows.Controls
{
    public enum TextSearchMode
    {
        Contains
    }

    public abstract class FilteringBehavior
    {
        /// <summary>
        /// The items (escapedItems left out) whose text matches searchText by textSearchMode. An item's
        /// text is its textSearchPath property path.
        /// </summary>
        public abstract IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode);
    }
}
