/*
 * Menu entry MENU_HISTORY_ALARM for the Vehicle contract, with MENU_HISTORY_TRACK as its previous
 * menu. Each Execute opens a fresh HistoryAlarmViewModel in a non-modal window.
 */
using Caliburn.Micro;
using EvdaVo.ViewModels;
using AlreTraUI;

namespace EvdaVo.Menus
{
    [MenuPart(Contract = "Vehicle", PreviousMenu = "MENU_HISTORY_TRACK")]
    public class MenuHistoryAlarm : MenuPart
    {
        public MenuHistoryAlarm()
            : base("MENU_HISTORY_ALARM")
        {
        }

        public override void Execute()
        {
            IoC.Get<IWindowManager>().ShowWindow(new HistoryAlarmViewModel());
        }
    }
}
