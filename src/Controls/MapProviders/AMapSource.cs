/*
 * Tile source that builds each 256-pixel tile's address by filling the {zoom}, {x} and {y}
 * placeholders of the URL template it was given. It needs no asynchronous setup, so it reports
 * initialization complete at once.
 */
using System;
using System.Globalization;
using Telerik.Windows.Controls.Map;


namespace Controls.MapProviders
{
    class AMapSource : TiledMapSource
    {
        const int TileSize = 256;
        private string tileUrlFormat;
        
        public AMapSource(string tilesLocation)
            : base(1, 20, TileSize, TileSize)
        {
            this.tileUrlFormat = tilesLocation;
        }

        public override void Initialize()
        {
            // Raised immediately, since the template is already known and nothing must load first.
            this.RaiseInitializeCompleted();
        }

        protected override Uri GetTile(int tileLevel, int tilePositionX, int tilePositionY)
        {
            // The map asks by internal tile level, and the template expects the zoom level that
            // level converts to.
            int zoom = this.ConvertTileToZoomLevel(tileLevel);
            string url = this.tileUrlFormat;
            url = Telerik.Windows.Controls.Map.ProtocolHelper.SetScheme(url);
            // Invariant culture keeps the numbers as plain digits whatever the UI culture; for
            // zoom 4, x 3 and y 5 the placeholders become 4, 3 and 5.
            url = url.Replace("{zoom}", zoom.ToString(CultureInfo.InvariantCulture));
            url = url.Replace("{x}", tilePositionX.ToString(CultureInfo.InvariantCulture));
            url = url.Replace("{y}", tilePositionY.ToString(CultureInfo.InvariantCulture));

            // The Uri constructor throws if the filled template is not a valid absolute address.
            return new Uri(url);
        }
    }
}
