// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.RadMap, a tiled Web Mercator map.
// Its items are the layers (MapLayer). What it shows is fixed by Center, ZoomLevel and its actual size:
// at zoom level z the world is 256 * 2^z pixels wide. Dragging with the left button pans, the wheel zooms
// toward the point under the pointer.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls.Map;

namespace Telerik.Windows.Controls
{
    public class RadMap : ItemsControl
    {
        private const int TileSize = 256;

        public static readonly DependencyProperty CenterProperty =
            DependencyProperty.Register("Center", typeof(Location), typeof(RadMap),
                new FrameworkPropertyMetadata(new Location(0, 0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, onCenterChanged));

        public static readonly DependencyProperty ZoomLevelProperty =
            DependencyProperty.Register("ZoomLevel", typeof(int), typeof(RadMap),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, onZoomLevelChanged, coerceZoomLevel));

        /// <summary>The zoom levels the map sources serve.</summary>
        private const int MinZoomLevel = 1;
        private const int MaxZoomLevel = 20;

        private readonly MapProviderCollection _providers = new MapProviderCollection();
        private readonly ISpatialReference _defaultSpatialReference = new MercatorProjection();
        private Canvas _tileCanvas;
        private Point? _dragStart;
        private Point _dragStartLogicalCenter;

        static RadMap()
        {
            var root = new FrameworkElementFactory(typeof(Grid));
            root.SetValue(Panel.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            var tiles = new FrameworkElementFactory(typeof(Canvas), "PART_Tiles");
            root.AppendChild(tiles);
            root.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            // No theme style: the template and panel below are the defaults.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadMap), new FrameworkPropertyMetadata(typeof(RadMap)));
            TemplateProperty.OverrideMetadata(typeof(RadMap), new FrameworkPropertyMetadata(new ControlTemplate(typeof(RadMap)) { VisualTree = root }));
            ItemsPanelProperty.OverrideMetadata(typeof(RadMap), new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Grid)))));
            BackgroundProperty.OverrideMetadata(typeof(RadMap), new FrameworkPropertyMetadata(Brushes.WhiteSmoke));
            ClipToBoundsProperty.OverrideMetadata(typeof(RadMap), new FrameworkPropertyMetadata(true));
        }

        public RadMap()
        {
            _providers.CollectionChanged += (s, e) => refreshTiles();
            SizeChanged += (s, e) => onViewChanged();
        }

        /// <summary>Raised when Center changes (also while panning).</summary>
        public event EventHandler CenterChanged;

        /// <summary>Raised when ZoomLevel changes.</summary>
        public event EventHandler ZoomChanged;

        /// <summary>Raised whenever what the map shows changes; the layers re-place their items.</summary>
        internal event EventHandler ViewChanged;

        public Location Center
        {
            get { return (Location)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        public int ZoomLevel
        {
            get { return (int)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        public MapProviderCollection Providers
        {
            get { return _providers; }
        }

        /// <summary>The spatial reference of the first provider; Web Mercator when there is none.</summary>
        internal ISpatialReference SpatialReference
        {
            get
            {
                var provider = _providers.FirstOrDefault();
                return provider != null && provider.SpatialReference != null ? provider.SpatialReference : _defaultSpatialReference;
            }
        }

        /// <summary>The geographic rectangle the map shows now, from Center, ZoomLevel and the actual size.</summary>
        public LocationRect LocationRect
        {
            get
            {
                return new LocationRect(GetLocation(new Point(0, 0)), GetLocation(new Point(ActualWidth, ActualHeight)));
            }
        }

        /// <summary>
        /// Centres the map on the rectangle and picks the largest zoom level at which all of it fits
        /// in the actual size.
        /// </summary>
        public void SetView(LocationRect rect)
        {
            var reference = SpatialReference;
            Point northWest = reference.GeographicToLogical(rect.Northwest);
            Point southEast = reference.GeographicToLogical(rect.Southeast);
            double logicalWidth = Math.Abs(southEast.X - northWest.X);
            double logicalHeight = Math.Abs(southEast.Y - northWest.Y);

            int zoom = MaxZoomLevel;
            if (ActualWidth > 0 && ActualHeight > 0)
            {
                double fitX = logicalWidth > 0 ? Math.Log(ActualWidth / (logicalWidth * TileSize), 2) : double.MaxValue;
                double fitY = logicalHeight > 0 ? Math.Log(ActualHeight / (logicalHeight * TileSize), 2) : double.MaxValue;
                double fit = Math.Min(fitX, fitY);
                if (fit < MaxZoomLevel)
                {
                    zoom = (int)Math.Floor(fit);
                }
            }
            ZoomLevel = Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, zoom));
            // SetCurrentValue: a view the map takes itself keeps a OneWay binding of Center (SetValue would drop it).
            SetCurrentValue(CenterProperty, reference.LogicalToGeographic(new Point((northWest.X + southEast.X) / 2, (northWest.Y + southEast.Y) / 2)));
        }

        /// <summary>The location under a point given in pixels relative to the map.</summary>
        internal Location GetLocation(Point point)
        {
            var reference = SpatialReference;
            Point center = reference.GeographicToLogical(Center);
            double worldSize = WorldSize;
            var logical = new Point(center.X + (point.X - ActualWidth / 2) / worldSize,
                                    center.Y + (point.Y - ActualHeight / 2) / worldSize);
            return reference.LogicalToGeographic(logical);
        }

        /// <summary>The point, in pixels relative to the map, where a location is shown.</summary>
        internal Point GetPoint(Location location)
        {
            var reference = SpatialReference;
            Point center = reference.GeographicToLogical(Center);
            Point logical = reference.GeographicToLogical(location);
            double worldSize = WorldSize;
            return new Point((logical.X - center.X) * worldSize + ActualWidth / 2,
                             (logical.Y - center.Y) * worldSize + ActualHeight / 2);
        }

        private double WorldSize
        {
            get { return TileSize * Math.Pow(2, ZoomLevel); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _tileCanvas = GetTemplateChild("PART_Tiles") as Canvas;
            refreshTiles();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _dragStart = e.GetPosition(this);
            _dragStartLogicalCenter = SpatialReference.GeographicToLogical(Center);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragStart.HasValue && e.LeftButton == MouseButtonState.Pressed)
            {
                Vector moved = e.GetPosition(this) - _dragStart.Value;
                double worldSize = WorldSize;
                SetCurrentValue(CenterProperty, SpatialReference.LogicalToGeographic(new Point(_dragStartLogicalCenter.X - moved.X / worldSize,
                                                                                               _dragStartLogicalCenter.Y - moved.Y / worldSize)));
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            _dragStart = null;
            ReleaseMouseCapture();
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // Zooms toward the point under the pointer: the location there stays under it, so Center moves.
            Vector offset = e.GetPosition(this) - new Point(ActualWidth / 2, ActualHeight / 2);
            Point under = SpatialReference.GeographicToLogical(Center) + offset / WorldSize;
            ZoomLevel += e.Delta > 0 ? 1 : -1;
            SetCurrentValue(CenterProperty, SpatialReference.LogicalToGeographic(under - offset / WorldSize));
            e.Handled = true;
        }

        private static void onCenterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var map = (RadMap)d;
            map.onViewChanged();
            var handler = map.CenterChanged;
            if (handler != null)
            {
                handler(map, EventArgs.Empty);
            }
        }

        private static void onZoomLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var map = (RadMap)d;
            map.onViewChanged();
            var handler = map.ZoomChanged;
            if (handler != null)
            {
                handler(map, EventArgs.Empty);
            }
        }

        private static object coerceZoomLevel(DependencyObject d, object value)
        {
            return Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, (int)value));
        }

        private void onViewChanged()
        {
            refreshTiles();
            var handler = ViewChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Lays the visible tiles of every tiled source of every provider, in order.</summary>
        private void refreshTiles()
        {
            if (_tileCanvas == null)
            {
                return;
            }
            _tileCanvas.Children.Clear();
            if (ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }
            int zoom = ZoomLevel;
            int tileCount = 1 << zoom;
            Point topLeft = GetPoint(SpatialReference.LogicalToGeographic(new Point(0, 0)));
            int firstX = Math.Max(0, (int)Math.Floor(-topLeft.X / TileSize));
            int firstY = Math.Max(0, (int)Math.Floor(-topLeft.Y / TileSize));
            int lastX = Math.Min(tileCount - 1, (int)Math.Floor((ActualWidth - topLeft.X) / TileSize));
            int lastY = Math.Min(tileCount - 1, (int)Math.Floor((ActualHeight - topLeft.Y) / TileSize));

            foreach (var provider in _providers.OfType<TiledProvider>())
            {
                foreach (var source in provider.MapSources.Values.OfType<TiledMapSource>())
                {
                    if (!source.IsInitialized)
                    {
                        // Tiles of a source are laid once it is ready (at once for sources that
                        // need nothing first), on a later pass.
                        source.InitializeCompleted += (s, e) => Dispatcher.BeginInvoke(new Action(refreshTiles));
                        source.Initialize();
                        continue;
                    }
                    for (int x = firstX; x <= lastX; x++)
                    {
                        for (int y = firstY; y <= lastY; y++)
                        {
                            Uri uri = source.GetTileUri(zoom, x, y);
                            if (uri == null)
                            {
                                continue;
                            }
                            var image = new Image { Width = TileSize, Height = TileSize, Stretch = Stretch.Fill };
                            try
                            {
                                image.Source = new BitmapImage(uri);
                            }
                            catch (Exception)
                            {
                                // A tile that cannot be had leaves its place blank.
                            }
                            Canvas.SetLeft(image, topLeft.X + x * TileSize);
                            Canvas.SetTop(image, topLeft.Y + y * TileSize);
                            _tileCanvas.Children.Add(image);
                        }
                    }
                }
            }
        }
    }
}
