// Stand-in for Telerik UI for WPF (not served): map sources (MapSource, TiledMapSource) and map providers
// (MapProviderBase, TiledProvider, MapProviderCollection) that src/Controls/MapProviders derive from.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Telerik.Windows.Controls.Map
{
    /// <summary>A source of map imagery, known to its provider by UniqueId.</summary>
    public abstract class MapSource
    {
        private readonly string _uniqueId = Guid.NewGuid().ToString();

        public string UniqueId
        {
            get { return _uniqueId; }
        }

        internal bool IsInitialized { get; private set; }

        internal event EventHandler InitializeCompleted;

        /// <summary>Prepares the source; a source calls RaiseInitializeCompleted when it is ready.</summary>
        public abstract void Initialize();

        protected void RaiseInitializeCompleted()
        {
            IsInitialized = true;
            var handler = InitializeCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A source of square tiles: at zoom level z the world is 2^z tiles wide. Tile levels count
    /// from the single-pixel world, so tile level = zoom level + log2(tile width) (8 for 256 pixels).
    /// </summary>
    public abstract class TiledMapSource : MapSource
    {
        protected TiledMapSource(int minZoomLevel, int maxZoomLevel, int tileWidth, int tileHeight)
        {
            MinZoomLevel = minZoomLevel;
            MaxZoomLevel = maxZoomLevel;
            TileWidth = tileWidth;
        }

        internal int MinZoomLevel { get; private set; }
        internal int MaxZoomLevel { get; private set; }
        internal int TileWidth { get; private set; }

        /// <summary>The address of tile (x, y) at the given tile level, null when there is none.</summary>
        protected abstract Uri GetTile(int tileLevel, int tilePositionX, int tilePositionY);

        protected int ConvertTileToZoomLevel(int tileLevel)
        {
            return tileLevel - TileLevelOffset;
        }

        private int ConvertZoomToTileLevel(int zoomLevel)
        {
            return zoomLevel + TileLevelOffset;
        }

        /// <summary>The tile (x, y) at a zoom level, or null outside the source's zoom range.</summary>
        internal Uri GetTileUri(int zoomLevel, int tilePositionX, int tilePositionY)
        {
            if (zoomLevel < MinZoomLevel || zoomLevel > MaxZoomLevel)
            {
                return null;
            }
            return GetTile(ConvertZoomToTileLevel(zoomLevel), tilePositionX, tilePositionY);
        }

        private int TileLevelOffset
        {
            get { return (int)Math.Round(Math.Log(TileWidth, 2)); }
        }
    }

    public abstract class MapProviderBase
    {
        /// <summary>How the provider's imagery maps geographic locations to logical coordinates.</summary>
        public abstract ISpatialReference SpatialReference { get; }
    }

    /// <summary>A provider whose imagery comes from tiled map sources, drawn in the order they were added.</summary>
    public abstract class TiledProvider : MapProviderBase
    {
        private readonly Dictionary<string, MapSource> _mapSources = new Dictionary<string, MapSource>();

        public Dictionary<string, MapSource> MapSources
        {
            get { return _mapSources; }
        }
    }

    public class MapProviderCollection : ObservableCollection<MapProviderBase>
    {
        public void RemoveAll()
        {
            Clear();
        }
    }
}
