/*
 * Base vector-map provider: one TMapSource for its tile template, stored by UniqueId, with a
 * Mercator projection.
 */
using Telerik.Windows.Controls.Map;

namespace Controls.MapProviders
{
    public class TMapProvider : TiledProvider
    {
        public TMapProvider()
        {
            TMapSource tmapSource = new TMapSource(@"http://t4.tianditu.com/DataServer?T=vec_w&x={x}&y={y}&l={zoom}");
            MapSources.Add(tmapSource.UniqueId, tmapSource);
        }

        public override ISpatialReference SpatialReference
        {
            get { return new MercatorProjection(); }
        }
    }
}
