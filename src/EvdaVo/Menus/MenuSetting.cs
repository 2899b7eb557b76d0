/*
 * Menu entry MENU_SETTING for the Vehicle contract with no Execute override; the about and
 * alarm-setting entries name it as their base menu.
 */
using AlreTraUI;

namespace EvdaVo.Menus
{
    [MenuPart(Contract = "Vehicle", PreviousMenu = "MENU_HISTORY_ALARM")]
    public class MenuSetting : MenuPart
    {
        public MenuSetting()
            : base("MENU_SETTING")
        {
        }
    }
}
