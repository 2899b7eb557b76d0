/*
 * Menu entry MENU_HISTORY_TRACK for the Vehicle contract, with MENU_VIEW as its previous menu.
 * Each Execute opens a fresh HistoryTrackViewModel in a non-modal window.
 */
using Caliburn.Micro;
using AlreTraUI;
using EvdaVo.ViewModels;

namespace EvdaVo.Menus
{
    [MenuPart(Contract = "Vehicle", PreviousMenu = "MENU_VIEW")]
    public class MenuHistoryTrack : MenuPart
    {
        public MenuHistoryTrack()
            : base("MENU_HISTORY_TRACK")
        {
        }

        public override void Execute()
        {
			IoC.Get<IWindowManager>().ShowWindow(new HistoryTrackViewModel());
        }
    }
}
