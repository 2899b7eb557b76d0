/*
 * Tile source that fills a URL template's {zoom}, {x} and {y} placeholders to address each
 * 256-pixel tile, with zoom levels 1 to 20. Initialization completes synchronously, because only
 * the stored template is needed.
 */
using System;
using System.Globalization;
using Telerik.Windows.Controls.Map;

namespace Controls.MapProviders
{
    class TMapSource : TiledMapSource
    {
        const int TileSize = 256;
        private string tileUrlFormat;
        
        public TMapSource(string tilesLocation)
            : base(1, 20, TileSize, TileSize)
        {
            this.tileUrlFormat = tilesLocation;
        }

        public override void Initialize()
        {
            // Completes at once, so the map can request tiles straight away.
            this.RaiseInitializeCompleted();
        }

        protected override Uri GetTile(int tileLevel, int tilePositionX, int tilePositionY)
        {
            // Converts the map's internal tile level into the zoom value the template expects.
            int zoom = this.ConvertTileToZoomLevel(tileLevel);
            string url = this.tileUrlFormat;
            // The template is passed through the library's scheme helper before any placeholder is
            // replaced.
            url = Telerik.Windows.Controls.Map.ProtocolHelper.SetScheme(url);
            // Invariant culture yields plain digits; zoom 7, x 104, y 48 fill the placeholders
            // with exactly those strings.
            url = url.Replace("{zoom}", zoom.ToString(CultureInfo.InvariantCulture));
            url = url.Replace("{x}", tilePositionX.ToString(CultureInfo.InvariantCulture));
            url = url.Replace("{y}", tilePositionY.ToString(CultureInfo.InvariantCulture));

            // Throws if the filled string is not a valid absolute URI.
            return new Uri(url);
        }
    }
}
