/*
 * Tiled provider that registers one AMapSource for a road-map tile template, stored under the
 * source's UniqueId, and uses a Mercator projection.
 */
using Telerik.Windows.Controls.Map;

namespace Controls.MapProviders
{
    public class AMapProvider: TiledProvider
    {
        public AMapProvider()
        {
            AMapSource amapSource = new AMapSource("http://webrd02.is.autonavi.com/appmaptile?lang=zh_cn&size=1&scale=1&style=7&x={x}&y={y}&z={zoom}");
            MapSources.Add(amapSource.UniqueId, amapSource);
        }

        public override ISpatialReference SpatialReference
        {
            get { return new MercatorProjection(); }
        }
    }
}
