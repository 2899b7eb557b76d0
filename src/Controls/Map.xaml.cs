/*
 * Extends the Telerik map with three mouse-driven tools: left clicks while IsRanging is set build
 * a measuring polyline whose last point follows the cursor, a right-button drag draws a rectangle
 * that the map zooms to on release, and a selector swaps stacks of tile providers. Ranging state
 * lives in RangPoints and the parallel Stands collection, which every add and remove here changes
 * together so they stay the same length. Turning IsRanging on clears both; turning it off trims
 * the trailing cursor point unless a double-click ended the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls.Map;
using System.Collections;
using Controls.MapProviders;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using AlreTraUtils;
using Telerik.Windows.Controls;

namespace Controls
{
    public partial class Map : RadMap
    {
        /// <summary>
        /// Changing this runs onRangingChanged: setting it true starts a fresh measurement, setting
        /// it false finalizes the current one.
        /// </summary>
        public static readonly DependencyProperty IsRangingProperty = DependencyProperty.Register("IsRanging", typeof(bool), typeof(Map), new PropertyMetadata(false, onRangingChanged));

        /// <summary>
        /// True between a right-button press and release; _regionPoints then holds the start
        /// corner, and after any mouse move all four corners of the rectangle.
        /// </summary>
        bool _isRegionDrawing = false;
        LocationCollection _regionPoints = new LocationCollection();

        /// <summary>
        /// Index-aligned with _stands: entry i of each describes the same measured point.
        /// </summary>
        LocationCollection _rangPoints = new LocationCollection();
        private ObservableCollection<RangStand> _stands = new ObservableCollection<RangStand>();
        /// <summary>
        /// When true, ending ranging drops the last point because it is the one tracking the
        /// cursor; a double-click clears it so that point is kept.
        /// </summary>
        private bool _removeLastFlag = false;

        /// <summary>
        /// Provider instances are created once and reused each time the selector swaps them in and
        /// out of Providers.
        /// </summary>
        TMapProvider _provider = new TMapProvider();
        TMapRemarkProvider _remarkProvider = new TMapRemarkProvider();
        TMapAerialProvider _aerialProvider = new TMapAerialProvider();
        TMapRoadProvider _roadProvider = new TMapRoadProvider();

        public Map()
        {
            InitializeComponent();
        }

        private void RadMap_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            updateCursor(e);
            // A click appends without replacing, so the cursor-tracking point before it stays
            // fixed and the new point becomes the tail that later moves replace.
            if (IsRanging)
            {
                this.AddRangLocation(Telerik.Windows.Controls.Map.Location.GetCoordinates(this, e.GetPosition(this)));
            }
        }

        private void root_MouseMove(object sender, MouseEventArgs e)
        {
            updateCursor(e);

            // While the left button is held the map is being panned, so neither the ranging tail
            // nor the region rectangle is updated.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }
            var locationGps = Telerik.Windows.Controls.Map.Location.GetCoordinates(this, e.GetPosition(this));

            // Trace: click A gives [A]; the first move has Count 1 and appends tail T, giving [A,
            // T]; later moves have Count 2 or more and replace T in place.
            if (this.IsRanging && this.RangPoints.Count > 0)
            {
                this.AddRangLocation(locationGps, this.RangPoints.Count > 1);
            }
            if (_isRegionDrawing)
            {
                // Rebuilds the rectangle from the fixed start corner on each move, in the order
                // start, (start lat, cursor lon), cursor, (cursor lat, start lon), so indices 0
                // and 2 are opposite corners.
                var p1 = _regionPoints[0];

                _regionPoints.Clear();
                _regionPoints.Add(p1);
                _regionPoints.Add(new Telerik.Windows.Controls.Map.Location(p1.Latitude, locationGps.Longitude));
                _regionPoints.Add(locationGps);
                _regionPoints.Add(new Telerik.Windows.Controls.Map.Location(locationGps.Latitude, p1.Longitude));
            }
        }

        private void updateCursor(MouseEventArgs e)
        {
            // Precedence is region drawing, then ranging, then panning; a null e skips the pressed
            // check and gives the open hand.
            if (_isRegionDrawing)
            {
                this.Cursor = Cursors.Cross;
            }
            else if (IsRanging)
            {
                this.Cursor = Cursors.Pen;
            }
            else if (e != null && e.LeftButton == MouseButtonState.Pressed)
            {
                this.Cursor = CustomizedCursor.CloseHand;
            }
            else
                this.Cursor = CustomizedCursor.OpenHand;
        }

        public LocationCollection RegionPoints
        {
            get { return _regionPoints; }
        }
        private void root_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a region with the press location as its only corner; root_MouseMove builds
            // the rest.
            _isRegionDrawing = true;
            _regionPoints.Add(Telerik.Windows.Controls.Map.Location.GetCoordinates(this, e.GetPosition(this)));
        }

        private void root_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Cursor = CustomizedCursor.OpenHand;
            _isRegionDrawing = false;
            // Count is 4 only if the mouse moved after the press; a press and release without
            // movement leaves one point and causes no zoom.
            if (_regionPoints.Count == 4)
            {
                this.SetView(new LocationRect(_regionPoints[0], _regionPoints[2]));
            }
            // Cleared in every case, so the next press starts again from a single corner.
            _regionPoints.Clear();
        }

        public bool IsRanging
        {
            get
            {
                return (bool)this.GetValue(IsRangingProperty);
            }
            set
            {
                this.SetValue(IsRangingProperty, value);
            }
        }

        private static void onRangingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var map = d as Map;
            if (map.IsRanging)
            {
                map.resetRangData();
            }
            else
            {
                map.endRang();
            }
        }

        public LocationCollection RangPoints
        {
            get { return _rangPoints; }
        }

        public IEnumerable<RangStand> Stands
        {
            get { return _stands; }
        }

        /// <summary>
        /// Appends the point and a matching stand whose Distance is a running total: the distance
        /// from the previous stand plus that stand's total, with null counted as 0. Example: stands
        /// at null and 300, then a point 800 further, give 1100. With replaceLast the tail point
        /// and stand are removed first, so the total is measured from the new last stand.
        /// </summary>
        private void AddRangLocation(Telerik.Windows.Controls.Map.Location location, bool replaceLast = false)
        {
            if (replaceLast)
            {
                this.RangPoints.RemoveAt(this.RangPoints.Count - 1);
                _stands.RemoveAt(_stands.Count - 1);
            }
            this.RangPoints.Add(location);

            var stand = new RangStand() { Location = location };
            var originalStand = this._stands.LastOrDefault();
            if (originalStand != null)
            {
                var distance = CoordinateHelper.GetDistance(originalStand.Location, location);
                stand.Distance = distance + (originalStand.Distance.HasValue ? originalStand.Distance.Value : 0);
            }
            this._stands.Add(stand);
        }

        private void resetRangData()
        {
            this._rangPoints.Clear();
            this._stands.Clear();
            // Set so that ranging ended by anything other than a double-click trims the
            // cursor-tracking tail.
            _removeLastFlag = true;
        }

        private void endRang()
        {
            // Nothing to finalize when no point was ever placed.
            if (this.RangPoints.Count == 0)
                return;
            if (_removeLastFlag)
            {
                this.RangPoints.RemoveAt(this.RangPoints.Count - 1);
                this._stands.RemoveAt(this._stands.Count - 1);
            }
            // A single remaining point has no segment to measure, so both collections are emptied.
            if (this.RangPoints.Count == 1)
            {
                this.RangPoints.Clear();
                this._stands.Clear();
            }
            // Only the final stand gets a visible close button; the others keep their Collapsed
            // default.
            if (this._stands.LastOrDefault() != null)
            {
                this._stands.LastOrDefault().CloseButtonVisiblity = System.Windows.Visibility.Visible;
            }
        }

        private void root_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Must precede the IsRanging change, because the change callback runs endRang during
            // SetValue and reads this flag; if IsRanging is already false, no callback runs.
            this._removeLastFlag = false;
            this.IsRanging = false;
        }

        private void clearRang_Click(object sender, RoutedEventArgs e)
        {
            // Clears the measurement without changing IsRanging, so a session in progress goes on
            // with an empty polyline.
            this.resetRangData();
        }

        private void provider_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 shows the aerial provider alone, 2 the aerial provider plus the road
            // provider, and any other index, including 0, the base provider plus the remark
            // provider.
            this.Providers.RemoveAll();
            if (provider.SelectedIndex == 1)
            {
                this.Providers.Add(_aerialProvider);
            }
            else if (provider.SelectedIndex == 2)
            {
                this.Providers.Add(_aerialProvider);
                this.Providers.Add(_roadProvider);
            }
            else  //0
            {
                this.Providers.Add(_provider);
                this.Providers.Add(_remarkProvider);
            }
        }
    }


    /// <summary>
    /// Bindable item for one measured point: its location, its cumulative distance from the first
    /// point and the visibility of its close button, with change notification from the Caliburn
    /// base class.
    /// </summary>
    public class RangStand : Caliburn.Micro.PropertyChangedBase
    {
        public Telerik.Windows.Controls.Map.Location Location
        {
            get { return _location; }
            set
            {
                _location = value;
                this.NotifyOfPropertyChange(() => this.Location);
            }
        }

        public Nullable<int> Distance
        {
            get { return _distance; }
            set
            {
                _distance = value;
                this.NotifyOfPropertyChange(() => this.Distance);
                // DistanceDispaly is computed from _distance, so it is notified here as well, or
                // bound text would go stale.
                this.NotifyOfPropertyChange(() => this.DistanceDispaly);
            }
        }

        public string DistanceDispaly
        {
            get
            {
                // Null marks the first point and gets the start-point label; below 1000 the
                // integer gets a metre suffix; otherwise it is divided by 1000 and rounded to two
                // places, so 1234 becomes 1.23 with a kilometre suffix.
                if (!_distance.HasValue)
                {
                    return "起点";
                }
                if (_distance < 1000 && _distance.HasValue)
                {
                    return _distance + "米";
                }
                return Math.Round(_distance.Value / 1000.0, 2) + "千米";
            }
        }

        public Visibility CloseButtonVisiblity
        {
            get { return _closeBtnVisiblity; }
            set
            {
                _closeBtnVisiblity = value;
                this.NotifyOfPropertyChange(() => this.CloseButtonVisiblity);
            }
        }

        /// <summary>
        /// Stays Collapsed until endRang makes this the last stand.
        /// </summary>
        private Visibility _closeBtnVisiblity = Visibility.Collapsed;
        private Telerik.Windows.Controls.Map.Location _location;
        private Nullable<int> _distance;
    }

}
