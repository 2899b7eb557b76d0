/*
 * Drives the status bar by showing the vehicle server's connection state and the latest string
 * published on the event aggregator. A connection change, or a manual connect request, disables
 * the manual connect option, tries a reconnect if the server is down, and then sets the status
 * text. If a reconnect succeeds, the local vehicle list is checked against the server's list and
 * the differences are published. The view must call ViewLoaded and ViewUnloaded in pairs so that
 * the event handler and the aggregator subscription are added and removed together.
 */
using Caliburn.Micro;
using ClientServer;
using EvdaVo.Models;
using AlreTraCommon;
using AlreTraServiceSystem.DomainModel;
using AlreTraServiceSystem.DomainModel.Messages;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace EvdaVo.ViewModels
{
    /// <summary>
    /// 状态栏ViewModel
    /// </summary>
    [Export]
    public class StatusBarViewModel : PropertyChangedBase, IHandle<string>
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        private string _message;

        /// <summary>
        /// 连接状态
        /// </summary>
        private string _connectionStatus;

        /// <summary>
        /// 能否手动连接
        /// </summary>
        private bool _canConnectManual;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public StatusBarViewModel()
        {
            // Runs one connection check at construction, so a server registered as "VehicleServer"
            // must already be in the container; if the server is down, this starts a reconnect.
            ConnectManual();
        }
        #endregion

        public void ViewLoaded()
        {
            // Subscribing here means messages and connection events reach this instance only while
            // its view is loaded.
            IoC.Get<Server>("VehicleServer").ConnectionChanged += ConnectionChanged;
            IoC.Get<IEventAggregator>().Subscribe(this);
        }

        public void ViewUnloaded()
        {
            IoC.Get<Server>("VehicleServer").ConnectionChanged -= ConnectionChanged;
            IoC.Get<IEventAggregator>().Unsubscribe(this);
        }

        /// <summary>
        /// Because this is async void, a caller such as ConnectManual continues before the
        /// reconnect finishes, and any exception from Reconnect is not returned to that caller.
        /// </summary>
        private async void ConnectionChanged(bool connected, Server server)
        {
            // This keeps the manual connect option off while a check or reconnect is running, so
            // it cannot be started again part-way through.
            this.CanConnectManual = false;
            if (!connected)
            {
                this.ConnectionStatus = "连接断开，正在重连……";
                await server.Reconnect();
            }

            // The text comes from server.Connected after any reconnect, not from the event's
            // argument, so it shows the result of the reconnect attempt.
            this.ConnectionStatus = server.Connected ? "已连接" : "未连接";
            this.CanConnectManual = !server.Connected;

            // Vehicles are reconciled only when this call began disconnected and the reconnect
            // then succeeded, because changes on the server may have been missed during the
            // outage.
            if (!connected && server.Connected)
            {
                this.handleVehicleBase();
            }
        }

        async void handleVehicleBase()
        {
            // If the fetch fails, nothing is published and the local list stays as it is.
            Result<IEnumerable<VehicleBase>> result = await VehicleBaseStore.Instance.GetVehicleBases();
            if (result.IsSuccessed)
            {
                List<int> addVehicleIdList = new List<int>();
                List<int> removeVehicleIdList = new List<int>();

                // Every local vehicle id starts as false, meaning it has not been seen on the
                // server yet.
                var map = VehicleManager.Instance.GetVehicleList().ToDictionary(vehicle => vehicle.VehicleBase.VehicleId, vehicle => false);

                foreach (var vehicle in result.Value)
                {
                    // The indexer also adds server ids that are not local. For example, local
                    // {1,2} and server {2,3} give the map {1:false, 2:true, 3:true}, so 3 is added
                    // and 1 is removed.
                    map[vehicle.VehicleId] = true;
                    if (VehicleManager.Instance.GetVehicleById(vehicle.VehicleId) == null)
                    {
                        addVehicleIdList.Add(vehicle.VehicleId);
                    }
                }

                // Ids still marked false exist locally but are absent on the server.
                map.Where(pair => !pair.Value).Select(pair => pair.Key).ToList().ForEach(vehicleId => {
                    removeVehicleIdList.Add(vehicleId);
                });

                // Each kind of change is published only when its list is non-empty, so subscribers
                // never get an empty change message.
                if (addVehicleIdList.Count > 0)
                {
                    IoC.Get<IEventAggregator>().Publish(new VehiclesChangedMessage(addVehicleIdList, ChangeType.Add));
                }

                if (removeVehicleIdList.Count > 0)
                {
                    IoC.Get<IEventAggregator>().Publish(new VehiclesChangedMessage(removeVehicleIdList, ChangeType.Delete));
                }
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyOfPropertyChange(() => Message);
            }
        }
        /// <summary>
        /// 连接状态
        /// </summary>
        public string ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                NotifyOfPropertyChange(() => ConnectionStatus);
            }
        }

        /// <summary>
        /// 手动连接
        /// </summary>
        public void ConnectManual()
        {
            var server = IoC.Get<Server>("VehicleServer");
            ConnectionChanged(server.Connected, server);
        }

        /// <summary>
        /// 能否手动连接
        /// </summary>
        public bool CanConnectManual
        {
            get { return _canConnectManual; }
            set 
            {
                _canConnectManual = value; 
                NotifyOfPropertyChange(() => CanConnectManual); 
            }
        }

        #region IHandle<string> 成员

        /// <summary>
        /// This receives every string published on the aggregator while subscribed and shows it as
        /// the status message.
        /// </summary>
        public void Handle(string message)
        {
            Message = message;
        }

        #endregion
    }
}
