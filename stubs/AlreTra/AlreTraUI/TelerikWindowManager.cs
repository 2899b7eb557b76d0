// Stand-in for the maker's Calinburn.MicroExtension (not to be had): the window manager the
// bootstrapper registers. The Telerik windows are plain WPF windows here, so it is Caliburn's
// WindowManager as it is.
using Caliburn.Micro;

namespace Calinburn.MicroExtension
{
    public class TelerikWindowManager : WindowManager
    {
    }
}
