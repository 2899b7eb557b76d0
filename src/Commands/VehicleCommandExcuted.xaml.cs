/*
 * Supplies CanExecute and Executed handlers for the vehicle routed commands. Each Executed handler
 * opens a new window for the Vehicle passed as the command parameter.
 */
using System.Windows.Input;
using Caliburn.Micro;
using EvdaVo.ViewModels;
using EvdaVo.Models;

namespace Commands
{
    /// <summary>
    /// 命令执行器
    /// </summary>
    public partial class VehicleCommandExcuted
    {
        public VehicleCommandExcuted()
        {
            this.InitializeComponent();
        }        

        /// <summary>
        /// Enables a command only when its parameter is a Vehicle, so the Executed handlers can
        /// pass v on without further checks.
        /// </summary>
        private void ParameterIsVehicle(object sender, CanExecuteRoutedEventArgs e)
        {
            var v = e.Parameter as Vehicle;
            e.CanExecute = (null != v);
        }

        /// <summary>
        /// 轨迹回放
        /// </summary>
        private void HistoryTrackCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var v = e.Parameter as Vehicle;
            // The window manager is resolved from the Caliburn.Micro container on each call, and
            // ShowWindow opens a non-modal window for the new view model.
            var window = IoC.Get<IWindowManager>();
            window.ShowWindow(new HistoryTrackViewModel(v));
        }

        /// <summary>
        /// 报警轨迹回放
        /// </summary>
        private void HistoryAlarmCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var v = e.Parameter as Vehicle;
            var window = IoC.Get<IWindowManager>();
            window.ShowWindow(new HistoryAlarmViewModel(v));
        }
    }
}
