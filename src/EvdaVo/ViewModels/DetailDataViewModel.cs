/*
 * Side panel that shows the vehicle from the latest SelectedVehicleMessage, such as one picked in
 * the alarm list. It subscribes to the event aggregator when built, and its setter is private, so
 * only messages change the selection.
 */
using System;
using Caliburn.Micro;
using EvdaVo.Models;
using AlreTraUI;

namespace EvdaVo.ViewModels
{
    [DockScreen(Contract = "Vehicle",
        Type = DockType.Float, Side = DockSide.Right)]
    public class DetailDataViewModel : TelerikDockScreen,
        IHandle<SelectedVehicleMessage>
    {
        private Vehicle _selectedVehicle;

        public DetailDataViewModel()
            : base("SCREEN_DETAIL_DATA")
        {
            IoC.Get<IEventAggregator>().Subscribe(this);
        }

        public Vehicle SelectedVehicle
        {
            get { return _selectedVehicle; }
            private set
            {
                _selectedVehicle = value;
                NotifyOfPropertyChange(() => SelectedVehicle);
            }
        }

        public void Handle(SelectedVehicleMessage message)
        {
            SelectedVehicle = message.SelectedVehicle;
        }

    }
}
