// Stand-in for the maker's AlreTraUI library (not to be had): a screen shown in a region of a dock
// window (DockScreenManager). It holds no PresentationFramework-typed field, so view models
// deriving from it load under Mono (tests); its display name falls back to its name when no
// IResourceService is in IoC.
using Caliburn.Micro;

namespace AlreTraUI
{
    /// <summary>What a dock window does for its screens (implemented by DockScreenManager).</summary>
    internal interface IDockHost
    {
        void Open(TelerikDockScreen screen, bool background);

        void Show(TelerikDockScreen screen);

        void Close(TelerikDockScreen screen);
    }

    public abstract class TelerikDockScreen : Screen
    {
        private bool _canUserClose = true;

        /// <summary>name is the resource name, e.g. "SCREEN_MAP"; DisplayName is its string.</summary>
        protected TelerikDockScreen(string name)
        {
            Name = name;
            DisplayName = ResourceService.Lookup(name);
        }

        public string Name { get; private set; }

        /// <summary>Whether the user may close the screen (its tab then has a close button).</summary>
        public bool CanUserClose
        {
            get { return _canUserClose; }
            set
            {
                _canUserClose = value;
                NotifyOfPropertyChange("CanUserClose");
            }
        }

        /// <summary>Whether the screen may float; the plain docking here never floats screens.</summary>
        public bool CanFloat { get; set; }

        /// <summary>The dock window that shows this screen; null until one takes it.</summary>
        internal IDockHost Host { get; set; }

        /// <summary>
        /// Puts the screen in its region if it is not there; background leaves the region's front
        /// screen in front, otherwise this one is brought to the front.
        /// </summary>
        public void Open(bool background)
        {
            if (Host != null)
            {
                Host.Open(this, background);
            }
        }

        /// <summary>Brings the screen to the front of its region, if it is open.</summary>
        public void Show()
        {
            if (Host != null)
            {
                Host.Show(this);
            }
        }

        /// <summary>Takes the screen out of its region.</summary>
        public void Close()
        {
            if (Host != null)
            {
                Host.Close(this);
            }
        }
    }
}
