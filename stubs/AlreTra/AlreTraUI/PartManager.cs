// Stand-in for the maker's AlreTraUI library (not to be had): gathers the parts exported for a
// contract into a tree: a part with BaseMenu X becomes a child of the part named X, and a part
// with PreviousMenu Y comes right after its sibling named Y.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Caliburn.Micro;

namespace AlreTraUI
{
    public interface IPartManager<T>
    {
        /// <summary>The top-level parts, in order; each holds its children in Items.</summary>
        ObservableCollection<T> Items { get; }
    }

    public class PartManager<T, TMeta> : PropertyChangedBase, IPartManager<T>, IPartImportsSatisfiedNotification
        where T : IMenuPart
        where TMeta : IMenuPartMetaData
    {
        private readonly string _contract;

        public PartManager(string contract)
        {
            _contract = contract;
            Items = new ObservableCollection<T>();
            Parts = new Lazy<T, TMeta>[0];
        }

        public ObservableCollection<T> Items { get; private set; }

        /// <summary>Every exported part; only those whose Contract is this manager's are used.</summary>
        [ImportMany]
        public IEnumerable<Lazy<T, TMeta>> Parts { get; set; }

        public void OnImportsSatisfied()
        {
            Items.Clear();
            foreach (var part in Arrange(_contract, Parts))
            {
                Items.Add(part);
            }
        }

        /// <summary>
        /// The parts of contract as a tree: the top level is returned, the children are added to
        /// their parent's Items. A part whose BaseMenu or PreviousMenu names no part goes to the
        /// top level or the end of its siblings.
        /// </summary>
        internal static List<T> Arrange(string contract, IEnumerable<Lazy<T, TMeta>> parts)
        {
            var mine = parts.Where(p => p.Metadata.Contract == contract)
                .Select(p => new KeyValuePair<T, TMeta>(p.Value, p.Metadata))
                .ToList();
            var byName = new Dictionary<string, T>();
            foreach (var p in mine)
            {
                if (!string.IsNullOrEmpty(p.Key.Name) && !byName.ContainsKey(p.Key.Name))
                {
                    byName.Add(p.Key.Name, p.Key);
                }
            }

            var top = new List<T>();
            var groups = mine.GroupBy(p => !string.IsNullOrEmpty(p.Value.BaseMenu) && byName.ContainsKey(p.Value.BaseMenu)
                ? p.Value.BaseMenu
                : string.Empty);
            foreach (var group in groups)
            {
                var ordered = order(group.ToList());
                if (group.Key.Length == 0)
                {
                    top.AddRange(ordered);
                }
                else
                {
                    var children = byName[group.Key].Items;
                    foreach (var child in ordered)
                    {
                        children.Add(child);
                    }
                }
            }
            return top;
        }

        /// <summary>
        /// Siblings in order: those without a (known) PreviousMenu in export order, each followed
        /// by the chain of siblings that name it as PreviousMenu.
        /// </summary>
        private static List<T> order(List<KeyValuePair<T, TMeta>> siblings)
        {
            var names = new HashSet<string>(siblings.Where(s => !string.IsNullOrEmpty(s.Key.Name)).Select(s => s.Key.Name));
            var result = new List<T>();
            var placed = new HashSet<int>();
            Action<int> place = null;
            place = index =>
            {
                if (!placed.Add(index))
                {
                    return;
                }
                var part = siblings[index].Key;
                result.Add(part);
                if (string.IsNullOrEmpty(part.Name))
                {
                    return;
                }
                for (int i = 0; i < siblings.Count; i++)
                {
                    if (siblings[i].Value.PreviousMenu == part.Name)
                    {
                        place(i);
                    }
                }
            };
            for (int i = 0; i < siblings.Count; i++)
            {
                var previous = siblings[i].Value.PreviousMenu;
                if (string.IsNullOrEmpty(previous) || !names.Contains(previous))
                {
                    place(i);
                }
            }
            return result;
        }
    }
}
