// Stand-in for the maker's AlreTraUI library (not to be had): the MEF export of a dock screen with
// the contract of the dock window it belongs to and where it docks.
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace AlreTraUI
{
    /// <summary>How a screen docks.</summary>
    public enum DockType
    {
        Document,
        Tool,
        Float
    }

    /// <summary>The region of the dock window a screen is shown in; Document is the centre.</summary>
    public enum DockSide
    {
        Document,
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// Exports a TelerikDockScreen; DockScreenManager(contract) takes the screens whose Contract is
    /// its own.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DockScreenAttribute : ExportAttribute
    {
        public DockScreenAttribute()
            : base(typeof(TelerikDockScreen))
        {
        }

        public string Contract { get; set; }

        public DockType Type { get; set; }

        public DockSide Side { get; set; }
    }

    public interface IDockScreenMetaData
    {
        [DefaultValue(null)]
        string Contract { get; }

        [DefaultValue(DockSide.Document)]
        DockSide Side { get; }
    }
}
