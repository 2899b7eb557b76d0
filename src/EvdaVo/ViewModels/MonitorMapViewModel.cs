/*
 * Map document screen that keeps two vehicle lists: vehicles added through VehicleToMapMessage,
 * and vehicles actually drawn. The drawn list holds the added vehicles plus the selected vehicle
 * when it has a last report. Message handlers change the selection or the added list, the added
 * list's change handler keeps the drawn list in step, and each handler ends by nudging Center so
 * the map gets a change notification. Recentering on a selection only happens after the view
 * passes its map control to MapLoaded. The screen cannot be closed or floated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using EvdaVo.Models;
using Resources.Icons;
using Telerik.Windows.Controls.Map;
using AlreTraUI;

namespace EvdaVo.ViewModels
{
    [DockScreen(Contract = "Vehicle", Type = DockType.Document)]
    public class MonitorMapViewModel : TelerikDockScreen,
        IHandle<SelectedVehicleMessage>,
        IHandle<VehicleToMapMessage>
    {
        private Controls.Map _map;
        private Vehicle _selectedVehicle;

        /// <summary>
        /// Duplicates are possible: a vehicle added twice and removed once still has one copy here,
        /// so it stays on the map.
        /// </summary>
        private ObservableCollection<Vehicle> _vehicleListManual =
            new ObservableCollection<Vehicle>();

        private ObservableCollection<Vehicle> _vehicleListOnMap =
            new ObservableCollection<Vehicle>();

        /// <summary>
        /// Initial map center, as latitude then longitude.
        /// </summary>
        private Location _center = new Location(30.628487, 104.047602);

        public MonitorMapViewModel()
            : base("SCREEN_MAP")
        {
            CanUserClose = false;
            CanFloat = false;
            IoC.Get<IEventAggregator>().Subscribe(this);
            _vehicleListManual.CollectionChanged += _vehicleListManual_CollectionChanged;
        }

        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset leave the drawn list unchanged.
        /// </summary>
        private void _vehicleListManual_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var v in e.NewItems.Cast<Vehicle>())
                {
                    if (!_vehicleListOnMap.Contains(v))
                    {
                        _vehicleListOnMap.Add(v);
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // A vehicle still in the manual list, or the selection with a last report, stays on
                // the map.
                foreach (var v in e.OldItems.Cast<Vehicle>())
                {
                    if (!_vehicleListManual.Contains(v) && (v != _selectedVehicle || null == v.LastReport))
                        _vehicleListOnMap.Remove(v);
                }
            }
        }

        public IEnumerable<Vehicle> VehicleListOnMap
        {
            get
            {
                return _vehicleListOnMap;
            }
        }

        public Location Center
        {
            get { return _center; }
            set
            {
                _center = value;
                NotifyOfPropertyChange(() => Center);
            }
        }

        public Vehicle SelectedVehicle
        {
            get { return _selectedVehicle; }
            set
            {
                // The old selection is taken off first unless it was added manually. Reselecting
                // the same vehicle with a last report therefore removes and re-adds it, which
                // moves it to the end of the drawn list.
                if (!_vehicleListManual.Contains(_selectedVehicle))
                {//如果另外移除的vehicle不是在地图上手动添加的,则在地图上移除.
                    _vehicleListOnMap.Remove(_selectedVehicle);
                }
                _selectedVehicle = value;
                // A null selection, or a vehicle with no last report, is not drawn and does not
                // move the map.
                if (null != _selectedVehicle && null != _selectedVehicle.LastReport)
                {//如果最后定位存在,则默认添加到地图上
                    if (!_vehicleListOnMap.Contains(_selectedVehicle))
                    {
                        _vehicleListOnMap.Add(_selectedVehicle);
                    }
                    if (null != _map)
                    {//如果当前车辆定位不在屏幕内,则重定位到车辆定位
                        if (!_map.LocationRect.Contains(_selectedVehicle.LastReport.VehicleLocation.Location))
                        {
                            Center = _selectedVehicle.LastReport.VehicleLocation.Location;
                        }
                    }
                }
                NotifyOfPropertyChange(() => SelectedVehicle);
            }
        }

        public void MapLoaded(Controls.Map map)
        {
            _map = map;
        }

        public void Handle(SelectedVehicleMessage message)
        {
            SelectedVehicle = message.SelectedVehicle;
            moveCenterSlightly();
        }

        public void Handle(VehicleToMapMessage message)
        {
            if (message.IsAdd)
            {
                _vehicleListManual.Add(message.Vehicle);
            }
            else
            {
                // Removing a vehicle that was never added raises no Remove event, so nothing
                // changes.
                _vehicleListManual.Remove(message.Vehicle);
            }
            moveCenterSlightly();
        }

        /// <summary>
        /// 微微调整中心位置,通常用于重新选择车辆后或添加移除车辆后
        /// </summary>
        private void moveCenterSlightly()
        {
            // Each call adds 1e-11 degrees to the longitude, so 104.047602 becomes about
            // 104.04760200001. It raises a Center change even when the selection setter did not
            // recenter.
            Center = new Location(Center.Latitude, Center.Longitude + 0.00000000001);
        }

    }
}
