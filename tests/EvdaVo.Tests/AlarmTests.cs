/*
 * Tests the client's alarm handling against the test server shared through the "Server" collection
 * fixture. In the first test, a raw terminal connection sends reports that carry alarm types; the
 * server keeps each one as an alarm and pushes it to subscribed clients, and the test checks how
 * the alarm list merges, counts, shows and clears them. The second test builds fresh settings
 * managers from the settings file to check the defaults and that saved settings come back. The
 * third queries history alarms by time range and alarm type. The first two tests change shared
 * state and put it back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlreTraServiceSystem.DomainModel;
using AlreTraUtils;
using EvdaVo.Models;
using EvdaVo.ViewModels;
using Xunit;

namespace EvdaVo.Tests
{
    /// <summary>Live alarms, the alarm settings, and history alarms.</summary>
    [Collection("Server")]
    public class AlarmTests
    {
        /// <summary>
        /// Shared server fixture; its Port is where the raw terminal connection goes.
        /// </summary>
        private readonly ServerFixture _fx;

        public AlarmTests(ServerFixture fx)
        {
            _fx = fx;
        }

        [Fact]
        public async Task An_alarm_is_counted_once_per_vehicle_and_type_and_only_when_watched()
        {
            var alarmView = new AlarmViewModel();
            var detail = new DetailDataViewModel();
            var sos = AlarmSettingManager.Instance.GetSettingByAlarmType(AlarmType.SOSAlarm);
            // With SOS unwatched, the SOS report at 30.2 becomes an alarm the list is expected to
            // drop.
            sos.IsMonitored = false;
            var items = AlarmManager.Instance.AlarmItemList;
            // SingleOrDefault also fails the test if the list ever held two entries for one
            // vehicle and type.
            Func<int, AlarmType, AlarmItem> item = (id, type) =>
                items.SingleOrDefault(i => i.Vehicle.VehicleBase.VehicleId == id && i.AlarmType == type);
            try
            {
                using (var terminal = new RawClient(_fx.Port))
                {
                    // Five alarms, four of them watched: vehicle 1 overspeeds twice (30.1, then
                    // 30.5) and has one parking-overtime alarm, and vehicle 5 overspeeds once, so
                    // three entries are expected.
                    await terminal.Report(1, 30.1, 104.1, "OverSpeedAlarm");
                    await terminal.Report(1, 30.2, 104.2, "SOSAlarm");
                    await terminal.Report(5, 30.3, 104.3, "OverSpeedAlarm");
                    await terminal.Report(1, 30.4, 104.4, "ParkingOvertimeAlarm");
                    await terminal.Report(1, 30.5, 104.5, "OverSpeedAlarm");
                    // Pushes come in order, so the unwatched SOS alarm was handled before this one.
                    Assert.True(await ServerFixture.WaitUntil(() => item(1, AlarmType.OverSpeedAlarm) != null && item(1, AlarmType.OverSpeedAlarm).Count == 2));
                }

                Assert.Equal(3, items.Count());
                // The repeated overspeed folds into one entry with Count 2, which keeps the later
                // report at latitude 30.5.
                Assert.Equal(30.5, item(1, AlarmType.OverSpeedAlarm).LocationReport.VehicleLocation.Latitude);
                Assert.Equal(1, item(5, AlarmType.OverSpeedAlarm).Count);
                Assert.Equal(1, item(1, AlarmType.ParkingOvertimeAlarm).Count);
                Assert.Null(item(1, AlarmType.SOSAlarm));
                // The title counts entries (3), not watched alarms (4).
                Assert.Equal("报警(3)", alarmView.DisplayName);

                var v1 = VehicleManager.Instance.GetVehicleById(1);
                Assert.True(v1.HasAlarm);
                // The alarm's report, now the vehicle's last, keeps the terminal's position mode.
                Assert.Equal("GPS", v1.LastReport.PositionMode);
                // Vehicle 1's last watched alarm was the overspeed at 30.5, so its alarm info
                // shows that type's display name.
                Assert.Equal(AlarmType.OverSpeedAlarm.GetDisplayName(), v1.AlarmInfo);

                // Picking an alarm shows its vehicle in the detail screen.
                alarmView.SelectedAlarmItem = item(1, AlarmType.ParkingOvertimeAlarm);
                Assert.Same(v1, detail.SelectedVehicle);
                Assert.True(v1.IsSelected);

                alarmView.ClearAll();
                Assert.Empty(items);
                Assert.Equal("报警(0)", alarmView.DisplayName);
                Assert.False(v1.HasAlarm);
                // After ClearAll, the vehicle's alarm info falls back to the no-alarm text.
                Assert.Equal("无", v1.AlarmInfo);
            }
            finally
            {
                // Restores the shared SOS setting and empties the shared alarm list even when an
                // assertion fails, so later tests in the collection start clean.
                sos.IsMonitored = true;
                AlarmManager.Instance.ClearAllAlarm();
            }
            // Keeps the detail view model reachable to the end; otherwise the garbage collector
            // could reclaim it after its last use.
            GC.KeepAlive(detail);
        }

        /// <summary>A new manager, as the next start of the program has, reading the same settings file.</summary>
        private static AlarmSettingManager NextStart()
        {
            // Passing true lets Activator call the non-public constructor, which gives a manager
            // separate from the shared Instance.
            var manager = (AlarmSettingManager)Activator.CreateInstance(typeof(AlarmSettingManager), true);
            manager.LoadSettings();
            return manager;
        }

        [Fact]
        public void Alarm_settings_default_to_watched_without_sound_and_survive_a_restart()
        {
            // With no file, the first load has to fall back to the defaults.
            File.Delete(ServerFixture.AlarmSettingsPath);
            try
            {
                var first = NextStart();
                // Expects one setting per AlarmType member, in declaration order.
                Assert.Equal(Enum.GetNames(typeof(AlarmType)), first.AlarmSettingItemList.Select(s => s.AlarmType.ToString()));
                Assert.All(first.AlarmSettingItemList, s => Assert.True(s.IsMonitored && !s.PlayAudio));

                var tire = first.GetSettingByAlarmType(AlarmType.TireExceptionAlarm);
                tire.IsMonitored = false;
                tire.PlayAudio = true;
                first.SaveSettings();

                var second = NextStart();
                Assert.Equal(first.AlarmSettingItemList.Count(), second.AlarmSettingItemList.Count());
                Assert.All(second.AlarmSettingItemList, s =>
                    Assert.Equal(s.AlarmType == AlarmType.TireExceptionAlarm ? "False True" : "True False", s.IsMonitored + " " + s.PlayAudio));

                // Loading again gives the file's settings, one per type, not a second set behind the first.
                tire.PlayAudio = false;
                // Tire's PlayAudio was set to false only in memory, so reloading must bring back
                // the saved true without doubling the list.
                first.LoadSettings();
                Assert.Equal(second.AlarmSettingItemList.Count(), first.AlarmSettingItemList.Count());
                Assert.True(first.GetSettingByAlarmType(AlarmType.TireExceptionAlarm).PlayAudio);
            }
            finally
            {
                File.Delete(ServerFixture.AlarmSettingsPath);
            }
        }

        [Fact]
        public async Task A_history_alarm_query_comes_back_newest_first_for_the_types_asked()
        {
            var v1 = VehicleManager.Instance.GetVehicleById(1);
            var vm = new HistoryAlarmViewModel(v1);
            Assert.True(vm.CanQuery);
            // A view model made without a vehicle cannot query.
            Assert.False(new HistoryAlarmViewModel().CanQuery);
            Assert.True(await ServerFixture.WaitUntil(() => v1.VehicleOwner != null)); // the title shows the owner

            vm.BeginTime = new DateTime(2024, 5, 20);
            vm.EndTime = new DateTime(2024, 5, 21);
            foreach (var type in vm.AlarmTypeItemList.Where(a => a.AlarmType == AlarmType.OverSpeedAlarm
                                                              || a.AlarmType == AlarmType.ParkingOvertimeAlarm
                                                              || a.AlarmType == AlarmType.SOSAlarm))
                type.IsSelected = true;
            vm.Query();

            // Vehicle 1 also has a vibration alarm (a type not asked), an SOS alarm the day before, and
            // vehicle 2 an SOS alarm that day.
            Assert.True(await ServerFixture.WaitUntil(() => vm.AlarmList != null || vm.Message.StartsWith("查询失败")));
            // The server sorts alarms oldest first, so this order checks that the client shows
            // them newest first.
            Assert.Equal(new[] { "08:30 ParkingOvertimeAlarm", "08:10 OverSpeedAlarm" },
                vm.AlarmList.Select(a => a.LocationReport.ReportTime.ToString("HH:mm") + " " + a.AlarmType));
            Assert.StartsWith("查询成功", vm.Message);

            vm.SelectedAlarm = vm.AlarmList.First();
            // Selecting an alarm centres the map on that alarm's location.
            Assert.Equal(vm.SelectedAlarm.LocationReport.VehicleLocation.Location, vm.Center);

            // Select all asks for every listed type: the vibration alarm comes too.
            vm.SelectAllType = true;
            vm.Query();
            // Three alarms: the two above plus vehicle 1's vibration alarm that day.
            Assert.True(await ServerFixture.WaitUntil(() => vm.AlarmList != null && vm.AlarmList.Count() == 3));
        }
    }
}
