/*
 * Builds two cursors once, in the static constructor, from byte arrays held in the localization
 * resources, and exposes them through read-only properties.
 */
using System.Windows.Input;
using System.Windows;
using System.Windows.Resources;
using System.IO;
using EvdaVo.Resources.Localization;

namespace Controls
{
    public static class CustomizedCursor
    {
        static CustomizedCursor()
        {
            OpenHand = new Cursor(new MemoryStream(Chinese.openhand));
            CloseHand = new Cursor(new MemoryStream(Chinese.closedhand));
        }

        public static Cursor OpenHand
        { get; private set; }

        public static Cursor CloseHand
        { get; private set; }
    }
}
