/*
 * Builds the view menu at run time. When a dock window reports it has loaded for the Vehicle
 * contract, one child item is added per dock screen, and choosing an item closes and reopens that
 * screen.
 */
using System;
using AlreTraUI;
using Caliburn.Micro;

namespace EvdaVo.Menus
{
    [MenuPart(Contract = "Vehicle")]
    public class MenuView : MenuPart, IHandle<DockWindowLoadedMessage>
    {
        public MenuView()
            : base("MENU_VIEW")
        {
            // Subscribing in the constructor means load messages are received from creation
            // onward.
            IoC.Get<IEventAggregator>().Subscribe(this);
        }

        public void Handle(DockWindowLoadedMessage message)
        {
            if (message.Contract != "Vehicle")
                return;

            var dockManager = IoC.Get<IDockScreenManager>("Vehicle");

            foreach (var screen in dockManager.Screens)
            {
                var name = screen.Name;
                // The action looks the screen up by the clicked item's name instead of capturing
                // the screen object, so it acts on whatever the manager holds under that name.
                var menu = new MenuPart(name, i =>
                {
                    dockManager[i.Name].Close();
                    dockManager[i.Name].Open(false);
                });

                Items.Add(menu);
            }
        }
    }
}
