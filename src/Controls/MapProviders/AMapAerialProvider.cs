/*
 * Tiled provider that registers one AMapSource built from an aerial-style tile URL template, keyed
 * by its UniqueId, and reports a Mercator projection.
 */
using Telerik.Windows.Controls.Map;

namespace Controls.MapProviders
{
    public class AMapAerialProvider : TiledProvider
    {
        public AMapAerialProvider()
        {
            AMapSource amapSource = new AMapSource("http://webst01.is.autonavi.com/appmaptile?style=6&x={x}&y={y}&z={zoom}");
            MapSources.Add(amapSource.UniqueId, amapSource);
        }

        public override ISpatialReference SpatialReference
        {
            get { return new MercatorProjection(); }
        }
    }
}
