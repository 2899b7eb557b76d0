/*
 * Document dock screen built with the SCREEN_TICKET key; it can be docked but not floated.
 */
using System;
using EvdaVo.Resources.Localization;
using Caliburn.Micro;
using AlreTraUI;

namespace EvdaVo.ViewModels
{
    [DockScreen(Contract = "Vehicle", Type=DockType.Document)]
    public class TicketSystemViewModel : TelerikDockScreen
    {
        public TicketSystemViewModel()
            : base("SCREEN_TICKET")
        {
            CanFloat = false;
        }
    }
}
