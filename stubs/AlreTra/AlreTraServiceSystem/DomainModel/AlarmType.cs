// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): the alarm types a
// terminal raises, with their Chinese display names (read by ExtensionFunction.GetDisplayName).
using System.ComponentModel;

namespace AlreTraServiceSystem.DomainModel
{
    public enum AlarmType
    {
        [Description("紧急报警")]
        SOSAlarm,
        [Description("断电报警")]
        CutPowerAlarm,
        [Description("震动报警")]
        VibrationAlarm,
        [Description("进区域报警")]
        EnteranceAlarm,
        [Description("出区域报警")]
        ExitAreaAlarm,
        [Description("超速报警")]
        OverSpeedAlarm,
        [Description("偏离路线报警")]
        OutOfRouteAlarm,
        [Description("非规定时段行驶报警")]
        OutOfTimeAlarm,
        [Description("超时停车报警")]
        ParkingOvertimeAlarm,
        [Description("GPS天线断路报警")]
        GPSAntennaCutOffAlarm,
        [Description("GPS天线短路报警")]
        GPSAntennaShortCircuitAlarm,
        [Description("累计驾驶超时报警")]
        ExceedCumulativeDrivingAlarm,
        [Description("ACC关报警")]
        AccCloseAlarm,
        [Description("疲劳驾驶报警")]
        SleepDrivingAlarm,
        [Description("未知驾驶员驾驶报警")]
        UnknownDriverDrivingAlarm,
        [Description("非法移动报警")]
        ForceMovingAlarm,
        [Description("胎压异常报警")]
        TireExceptionAlarm,
        [Description("低电压报警")]
        LowVoltageAlarm,
    }
}
