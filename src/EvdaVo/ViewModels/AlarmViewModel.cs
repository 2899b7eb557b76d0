/*
 * Dock screen that lists the alarm collection shared through AlarmManager, with a title that
 * tracks its count, for example 报警(3) for three alarms. Selecting an alarm broadcasts its vehicle
 * as a SelectedVehicleMessage, which the detail and map screens handle. ClearAll hands off to the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using EvdaVo.Models;
using AlreTraUI;

namespace EvdaVo.ViewModels
{
    [DockScreen(Contract = "Vehicle",
        Side = DockSide.Document, Type = DockType.Float)]
    public class AlarmViewModel : TelerikDockScreen
    {
        private AlarmItem _selectedAlarmItem;

        public AlarmViewModel()
            : base("SCREEN_ALARM")
        {
            AlarmItemList = AlarmManager.Instance.AlarmItemList;
            // The title is set once here and again on every add, remove or reset of the shared
            // collection. The subscription needs that collection to be an ObservableCollection.
            updateDisplayName();
            (AlarmItemList as ObservableCollection<AlarmItem>).CollectionChanged += (s, e) => { updateDisplayName(); };
        }

        private void updateDisplayName()
        {
            DisplayName = "报警(" + AlarmItemList.Count() + ")";
        }

        public IEnumerable<AlarmItem> AlarmItemList { get; private set; }

        public void ClearAll()
        {
            AlarmManager.Instance.ClearAllAlarm();
        }

        public AlarmItem SelectedAlarmItem
        {
            get { return _selectedAlarmItem; }
            set
            {
                _selectedAlarmItem = value;
                NotifyOfPropertyChange(() => SelectedAlarmItem);

                if (null != _selectedAlarmItem)
                {
                    IoC.Get<IEventAggregator>().Publish(new SelectedVehicleMessage(_selectedAlarmItem.Vehicle));
                }
            }
        }
    }
}
