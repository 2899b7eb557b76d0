using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreTraServiceSystem.DomainModel;
using AlreTraServiceSystem.DomainModel.Messages;
using Caliburn.Micro;
using EvdaVo.Models;
using EvdaVo.ViewModels;
using Xunit;

namespace EvdaVo.Tests
{
    /// <summary>The fleet, its groups and what the server pushes about them.</summary>
    [Collection("Server")]
    public class FleetTests
    {
        private readonly ServerFixture _fx;

        public FleetTests(ServerFixture fx)
        {
            _fx = fx;
        }

        private static VehicleGroup Root
        {
            get { return VehicleGroupManager.Instance.VehicleGroupList.Single(); }
        }

        private static VehicleGroup SubGroup(int groupId)
        {
            return Root.SubGroupList.Single(g => g.GroupId == groupId);
        }

        private static async Task<Group> ServerGroup(int groupId)
        {
            var groups = await GroupStore.Instance.GetGroupList();
            Assert.True(groups.IsSuccessed, groups.ErrorMessage);
            return groups.Value.FirstOrDefault(g => g.GroupId == groupId);
        }

        /// <summary>The link is dropped only once login's background loads are in: a drop fails them for good.</summary>
        private static Task<bool> LoginLoadsAreIn()
        {
            return ServerFixture.WaitUntil(() => VehicleManager.Instance.GetVehicleList()
                .All(v => v.VehicleOwner != null && v.ServiceInfo != null && (v.VehicleBase.VehicleId > 3 || v.LastReport != null)));
        }

        [Fact]
        public async Task Fleet_loads_at_login_then_owners_services_and_positions_follow()
        {
            Assert.True(_fx.FleetResult.IsSuccessed, _fx.FleetResult.ErrorMessage);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, _fx.InitialFleetIds);

            // Vehicle 2 is only moved between groups by other tests: what it holds is what login loaded.
            var v2 = VehicleManager.Instance.GetVehicleById(2);
            Assert.Equal("川A67890", v2.VehicleBase.PlateNumber);
            Assert.True(await ServerFixture.WaitUntil(() => v2.VehicleOwner != null && v2.ServiceInfo != null && v2.LastReport != null));
            Assert.Equal("李娜", v2.VehicleOwner.Name);
            Assert.Equal("物流", v2.ServiceInfo.Remark);
            Assert.Equal(new DateTime(2024, 5, 20, 9, 0, 0), v2.LastReport.ReportTime);
            Assert.True(v2.IsOnline);
            Assert.Null(VehicleManager.Instance.GetVehicleById(99));
        }

        [Fact]
        public async Task Groups_load_under_the_root_and_a_group_is_added_renamed_and_deleted()
        {
            Assert.Equal(new[] { "-1 全部车辆:1,2,3,4,5", "1 物流车队:1,2", "2 出租车队:3,4" }, _fx.InitialGroups);
            // The root shows the fleet itself, so vehicles added or deleted later show there too.
            Assert.Same(VehicleManager.Instance.GetVehicleList(), Root.VehicleList);
            Assert.False(Root.IsCustomized);

            var manager = VehicleGroupManager.Instance;
            var added = await manager.AddCustomGroup("测试组");
            Assert.True(added.IsSuccessed, added.ErrorMessage);
            var group = Root.SubGroupList.Single(g => g.GroupName == "测试组");
            Assert.True(group.IsCustomized);
            Assert.NotNull(await ServerGroup(group.GroupId));
            var v1 = VehicleManager.Instance.GetVehicleById(1);
            _fx.Aggregator.Publish(new MoveToGroupMessage(new[] { v1 }, group.GroupId));
            Assert.True(await ServerFixture.WaitUntil(() => group.VehicleList.Contains(v1)));

            // A name the server refuses adds nothing.
            var duplicate = await manager.AddCustomGroup("测试组");
            Assert.False(duplicate.IsSuccessed);
            Assert.Single(Root.SubGroupList, g => g.GroupName == "测试组");

            var renamed = await manager.UpdateVehicleGroup(group.GroupId, "测试组2");
            Assert.True(renamed.IsSuccessed, renamed.ErrorMessage);
            Assert.Equal("测试组2", (await ServerGroup(group.GroupId)).GroupName);

            var deleted = await manager.DeleteCustomGroup(group.GroupId);
            Assert.True(deleted.IsSuccessed, deleted.ErrorMessage);
            Assert.DoesNotContain(group, Root.SubGroupList);
            Assert.Null(await ServerGroup(group.GroupId));

            // A deleted group takes no more moves: moving a vehicle it held out of it leaves it alone.
            _fx.Aggregator.Publish(new MoveToGroupMessage(new[] { v1 }, 1));
            Assert.Contains(v1, group.VehicleList);
            Assert.True(await ServerFixture.WaitUntil(() => SubGroup(1).VehicleList.Contains(v1)));

            // Deleting a group that is gone fails and leaves the list as it is.
            int count = Root.SubGroupList.Count;
            Assert.False((await manager.DeleteCustomGroup(group.GroupId)).IsSuccessed);
            Assert.Equal(count, Root.SubGroupList.Count);
        }

        [Fact]
        public async Task A_move_between_groups_reaches_the_server()
        {
            var v2 = VehicleManager.Instance.GetVehicleById(2);
            var from = SubGroup(1);
            var to = SubGroup(2);
            Assert.Contains(v2, from.VehicleList);

            _fx.Aggregator.Publish(new MoveToGroupMessage(new[] { v2 }, 2));

            Assert.True(await ServerFixture.WaitUntil(() => to.VehicleList.Contains(v2)));
            Assert.DoesNotContain(v2, from.VehicleList);
            Assert.Contains(v2, Root.VehicleList);
            // Both requests went out, in order, before the message was handed on.
            Assert.Contains(2, (await ServerGroup(2)).VehicleIdList);
            Assert.DoesNotContain(2, (await ServerGroup(1)).VehicleIdList);

            // Moving it again to where it is sends nothing and adds no second copy.
            _fx.Aggregator.Publish(new MoveToGroupMessage(new[] { v2 }, 2));
            await Task.Delay(200);
            Assert.Single(to.VehicleList, v => v == v2);
        }

        [Fact]
        public async Task A_move_the_server_cannot_take_leaves_the_vehicle_in_its_group()
        {
            var v1 = VehicleManager.Instance.GetVehicleById(1);
            var from = SubGroup(1);
            Assert.Contains(v1, from.VehicleList);
            Assert.True(await LoginLoadsAreIn());
            int port = _fx.Port;
            _fx.StopServer();
            try
            {
                Assert.True(await ServerFixture.WaitUntil(() => !_fx.Server.Connected));
                _fx.Aggregator.Publish(new MoveToGroupMessage(new[] { v1 }, 2));

                // Both requests fail: the vehicle stays where it was, as the server keeps it.
                Assert.True(await ServerFixture.WaitUntil(() => from.VehicleList.Contains(v1)));
                Assert.DoesNotContain(v1, SubGroup(2).VehicleList);
            }
            finally
            {
                // The server starts again from its seed, where vehicle 1 is in group 1. An answer after
                // the reconnect also means the live-data subscription, made again before it, is in.
                _fx.StartServer(port);
                Assert.True(await _fx.Server.Reconnect());
                Assert.Contains(1, (await ServerGroup(1)).VehicleIdList);
            }
        }

        [Fact]
        public async Task A_deleted_vehicle_leaves_the_fleet_and_its_groups()
        {
            var v4 = VehicleManager.Instance.GetVehicleById(4);
            Assert.Contains(v4, SubGroup(2).VehicleList);

            using (var other = new RawClient(_fx.Port))
                await other.Request("DeleteVehicle", new { VehicleIds = new[] { 4 } });

            Assert.True(await ServerFixture.WaitUntil(() => VehicleManager.Instance.GetVehicleById(4) == null));
            Assert.DoesNotContain(v4, VehicleManager.Instance.GetVehicleList());
            Assert.True(await ServerFixture.WaitUntil(() => Root.SubGroupList.All(g => !g.VehicleList.Contains(v4))));
        }

        [Fact]
        public async Task A_terminal_report_reaches_the_vehicle_and_its_leaving_takes_it_offline()
        {
            var v3 = VehicleManager.Instance.GetVehicleById(3);
            Assert.True(await ServerFixture.WaitUntil(() => v3.LastReport != null && v3.IsOnline == false));
            Assert.Equal("LBS", v3.LastReport.PositionMode);

            using (var terminal = new RawClient(_fx.Port))
            {
                await terminal.Report(3, 30.5, 104.5, speed: 42.5, direction: 270, positionMode: "GPS");
                Assert.True(await ServerFixture.WaitUntil(() => v3.IsOnline == true && v3.LastReport.VehicleLocation.Latitude == 30.5));
                Assert.Equal(104.5, v3.LastReport.VehicleLocation.Longitude);
                Assert.Equal(42.5, v3.LastReport.VehicleLocation.Speed);
                Assert.Equal(270, v3.LastReport.VehicleLocation.Direction);
                // The report's own position mode replaces the last known one.
                Assert.Equal("GPS", v3.LastReport.PositionMode);
            }
            Assert.True(await ServerFixture.WaitUntil(() => v3.IsOnline == false));
        }

        [Fact]
        public async Task A_history_track_covers_only_the_range_asked_and_its_parkings_are_found_in_it()
        {
            var day = new DateTime(2024, 5, 20);
            // Moving reports, then the first of two stopped at one place (08:25; 08:30 is past the range): no parking.
            var result = await VehicleManager.Instance.GetHistoryTrack(1, day.AddHours(8).AddMinutes(10), day.AddHours(8).AddMinutes(27));

            Assert.True(result.IsSuccessed, result.ErrorMessage);
            Assert.Equal(new[] { "08:10", "08:15", "08:20", "08:25" }, result.Value.Item1.Select(r => r.ReportTime.ToString("HH:mm")));
            Assert.All(result.Value.Item1, r => Assert.Equal(1, r.VehicleId));
            Assert.Empty(result.Value.Item2);

            // Both stopped reports in the range: one parking from the first to the last (08:20 was there moving).
            result = await VehicleManager.Instance.GetHistoryTrack(1, day.AddHours(8).AddMinutes(10), day.AddHours(8).AddMinutes(40));
            var parking = Assert.Single(result.Value.Item2);
            Assert.Equal(day.AddHours(8).AddMinutes(25), parking.BeginTime);
            Assert.Equal(day.AddHours(8).AddMinutes(30), parking.EndTime);
            Assert.Equal(parking.BeginTime, parking.LocationReport.ReportTime);
        }

        private class ChangeRecorder : IHandle<VehiclesChangedMessage>
        {
            public readonly List<VehiclesChangedMessage> Messages = new List<VehiclesChangedMessage>();

            public void Handle(VehiclesChangedMessage message)
            {
                lock (Messages) Messages.Add(message);
            }
        }

        [Fact]
        public async Task After_a_reconnect_the_status_bar_publishes_the_vehicles_added_and_deleted_meanwhile()
        {
            Assert.True(await LoginLoadsAreIn());
            var statusBar = new StatusBarViewModel();
            Assert.Equal("已连接", statusBar.ConnectionStatus);
            statusBar.ViewLoaded();
            var recorder = new ChangeRecorder();
            try
            {
                // The fleet changes: 6 is added, 5 deleted. The server then restarts from its seed,
                // where 5 is and 6 is not.
                int added;
                using (var other = new RawClient(_fx.Port))
                {
                    added = (int)(await other.Request("AddVehicle", new { VehicleBase = new { PlateNumber = "川D66666", VIN = "VIN6" } }))["VehicleId"];
                    await other.Request("DeleteVehicle", new { VehicleIds = new[] { 5 } });
                }
                Assert.True(await ServerFixture.WaitUntil(() => VehicleManager.Instance.GetVehicleById(added) != null
                                                                && VehicleManager.Instance.GetVehicleById(5) == null));
                _fx.Aggregator.Subscribe(recorder);

                int port = _fx.Port;
                _fx.StopServer();
                Assert.True(await ServerFixture.WaitUntil(() => statusBar.ConnectionStatus == "连接断开，正在重连……"));
                _fx.StartServer(port);

                // The status bar's own reconnect gives up after a few seconds; the manual connect is the
                // user's way on from there.
                if (!await ServerFixture.WaitUntil(() => statusBar.ConnectionStatus == "已连接", 6000))
                    statusBar.ConnectManual();
                Assert.True(await ServerFixture.WaitUntil(() => VehicleManager.Instance.GetVehicleById(added) == null
                                                                && VehicleManager.Instance.GetVehicleById(5) != null, 10000));
                Assert.Equal("已连接", statusBar.ConnectionStatus);
                Assert.False(statusBar.CanConnectManual);

                List<VehiclesChangedMessage> messages;
                lock (recorder.Messages) messages = recorder.Messages.ToList();
                var add = messages.Single(m => m.ChangeType == ChangeType.Add).VehicleIdList.ToList();
                Assert.Contains(5, add);
                Assert.Empty(add.Except(new[] { 4, 5 })); // 4 too when the delete test ran before
                Assert.Equal(new[] { added }, messages.Single(m => m.ChangeType == ChangeType.Delete).VehicleIdList);
            }
            finally
            {
                _fx.Aggregator.Unsubscribe(recorder);
                statusBar.ViewUnloaded();
            }
        }
    }
}
