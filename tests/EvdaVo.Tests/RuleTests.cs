using System.Collections.Generic;
using AlreTraServiceSystem.DomainModel;
using Controls;
using EvdaVo.Models;
using EvdaVo.ViewModels;
using Telerik.Windows.Controls;
using Xunit;

namespace EvdaVo.Tests
{
    /// <summary>Rules with no server behind them: a track segment's arrow, and the vehicle search.</summary>
    [Collection("Server")]
    public class RuleTests
    {
        private static LocationReport At(double latitude, double longitude)
        {
            return new LocationReport { VehicleLocation = new VehicleLocation { Latitude = latitude, Longitude = longitude } };
        }

        [Fact]
        public void A_track_line_points_from_its_first_report_to_its_second_and_marks_its_projected_midpoint()
        {
            // Clockwise from north, as the arrow is turned on the map.
            Assert.Equal(0, new TrackLine(At(30, 104), At(31, 104)).DirectionAngle, 6);
            Assert.Equal(90, new TrackLine(At(30, 104), At(30, 105)).DirectionAngle, 6);
            Assert.Equal(-180, new TrackLine(At(31, 104), At(30, 104)).DirectionAngle, 6);
            Assert.Equal(-90, new TrackLine(At(30, 105), At(30, 104)).DirectionAngle, 6);

            // The midpoint is halfway on the (Mercator) map, not halfway in latitude.
            var line = new TrackLine(At(0, 100), At(60, 110));
            Assert.Equal(35.264390, line.DirectionLocation.Latitude, 5);
            Assert.Equal(105, line.DirectionLocation.Longitude, 6);
        }

        private static Vehicle Car(string plate, string vin, string owner, string phone)
        {
            return new Vehicle
            {
                VehicleBase = new VehicleBase { PlateNumber = plate, VIN = vin },
                VehicleOwner = owner == null ? null : new VehicleOwner { Name = owner, PhoneNumber = phone },
            };
        }

        [Fact]
        public void The_vehicle_search_matches_plate_vin_owner_name_and_phone()
        {
            var a = Car("川A12345", "LSVAM4187C2012345", "张伟", "13900000001");
            var b = Car("川B88888", "LGAX4C352E8008888", "李娜", "13900000002");
            var c = Car("渝C00001", "XYZ", null, null);
            var items = new List<Vehicle> { a, b, c };
            var filter = new VehicleFilteringBehavior();
            var none = new object[0];
            System.Func<string, IEnumerable<object>> find = text => filter.FindMatchingItems(text, items, none, "", TextSearchMode.Contains);

            Assert.Equal(new object[] { a }, find("a123"));              // plate, any case
            Assert.Equal(new object[] { b }, find(" lgax4c "));          // VIN, trimmed
            Assert.Equal(new object[] { b }, find("李"));                 // owner name
            Assert.Equal(new object[] { b }, find("000002"));            // owner phone
            Assert.Equal(new object[] { a, b }, find("1390"));           // c has no owner: plate and VIN only
            Assert.Empty(find("不存在"));

            // Items already picked are left out; one picked item (a single-choice box that holds its
            // choice) shows no list at all.
            Assert.Equal(new object[] { c }, filter.FindMatchingItems("0", items, new object[] { a, b }, "", TextSearchMode.Contains));
            Assert.Empty(filter.FindMatchingItems("0", items, new object[] { a }, "", TextSearchMode.Contains));
        }
    }
}
