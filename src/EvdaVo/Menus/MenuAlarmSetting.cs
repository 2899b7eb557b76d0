/*
 * Menu entry MENU_ALARM_SETTING for the Vehicle contract, with MENU_SETTING as its base menu. Each
 * Execute opens a fresh AlarmSettingViewModel in a non-modal window.
 */
using Caliburn.Micro;
using EvdaVo.ViewModels;
using AlreTraUI;

namespace EvdaVo.Menus
{
    [MenuPart(Contract = "Vehicle", BaseMenu = "MENU_SETTING")]
    public class MenuAlarmSetting : MenuPart
    {
        public MenuAlarmSetting()
            : base("MENU_ALARM_SETTING")
        {
        }

        public override void Execute()
        {
            IoC.Get<IWindowManager>().ShowWindow(new AlarmSettingViewModel());
        }
    }
}
