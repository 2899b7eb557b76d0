/*
 * Declares the vehicle routed commands as shared static instances, so views can bind to them and a
 * handler class can supply their Executed and CanExecute logic.
 */
using System.Windows.Input;

namespace Commands
{
    public class VehicleCommand
    {
        public static RoutedUICommand HistoryTrackCmd = new RoutedUICommand();
        public static RoutedUICommand HistoryAlarmCmd = new RoutedUICommand();
        public static RoutedUICommand AddRecordManualCmd = new RoutedUICommand();
        public static RoutedUICommand TerminalInfoCmd = new RoutedUICommand();
        public static RoutedUICommand MonitorRuleCmd = new RoutedUICommand();
        public static RoutedUICommand BatchMonitorRuleCmd = new RoutedUICommand();
    }
}
