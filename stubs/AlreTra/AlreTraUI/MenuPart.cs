// Stand-in for the maker's AlreTraUI library (not to be had): menu entries exported through MEF,
// nested under their BaseMenu and ordered after their PreviousMenu by PartManager.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Caliburn.Micro;

namespace AlreTraUI
{
    public interface IMenuPart
    {
        /// <summary>The resource name, e.g. "MENU_VIEW"; null for a separator.</summary>
        string Name { get; }

        string DisplayName { get; }

        /// <summary>The sub-menu entries.</summary>
        ObservableCollection<IMenuPart> Items { get; }

        bool IsSeparator { get; }

        void Execute();
    }

    public class MenuPart : PropertyChangedBase, IMenuPart
    {
        private readonly Action<MenuPart> _action;
        private bool _isSeparator;

        /// <summary>An entry without a name (a separator sets IsSeparator).</summary>
        public MenuPart()
            : this(null)
        {
        }

        /// <summary>An entry whose DisplayName is the resource string of name.</summary>
        public MenuPart(string name)
        {
            Name = name;
            Items = new ObservableCollection<IMenuPart>();
            DisplayName = ResourceService.Lookup(name);
        }

        /// <summary>An entry that runs action, handed this entry, when executed.</summary>
        public MenuPart(string name, Action<MenuPart> action)
            : this(name)
        {
            _action = action;
        }

        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        public ObservableCollection<IMenuPart> Items { get; private set; }

        public bool IsSeparator
        {
            get { return _isSeparator; }
            set
            {
                _isSeparator = value;
                NotifyOfPropertyChange("IsSeparator");
            }
        }

        /// <summary>Runs the action given at construction; a parent-only entry does nothing.</summary>
        public virtual void Execute()
        {
            if (_action != null)
            {
                _action(this);
            }
        }
    }

    /// <summary>Exports an IMenuPart with the metadata that places it.</summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class MenuPartAttribute : ExportAttribute
    {
        public MenuPartAttribute()
            : base(typeof(IMenuPart))
        {
        }

        /// <summary>The PartManager contract the entry belongs to, e.g. "Vehicle".</summary>
        public string Contract { get; set; }

        /// <summary>The Name of the entry this one is a child of; null for the top level.</summary>
        public string BaseMenu { get; set; }

        /// <summary>The Name of the sibling this one comes right after; null to come first.</summary>
        public string PreviousMenu { get; set; }
    }

    public interface IMenuPartMetaData
    {
        [DefaultValue(null)]
        string Contract { get; }

        [DefaultValue(null)]
        string BaseMenu { get; }

        [DefaultValue(null)]
        string PreviousMenu { get; }
    }
}
