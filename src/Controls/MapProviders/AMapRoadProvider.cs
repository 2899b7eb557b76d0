/*
 * Internal tiled provider that wraps a single AMapSource for another tile template, keyed by
 * UniqueId, with a Mercator projection.
 */
using Telerik.Windows.Controls.Map;

namespace Controls.MapProviders
{
    class AMapRoadProvider : TiledProvider
    {
        public AMapRoadProvider()
        {
            AMapSource amapSource = new AMapSource("http://webst03.is.autonavi.com/appmaptile?style=8&x={x}&y={y}&z={zoom}");
            MapSources.Add(amapSource.UniqueId, amapSource);
        }

        public override ISpatialReference SpatialReference
        {
            get { return new MercatorProjection(); }
        }
    }
}
