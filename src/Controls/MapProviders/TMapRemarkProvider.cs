/*
 * Overlay provider holding one TMapSource for a label tile template; Map pairs it with the base
 * provider on the default selection.
 */
using Telerik.Windows.Controls.Map;

namespace Controls.MapProviders
{
    public class TMapRemarkProvider : TiledProvider
    {
        public TMapRemarkProvider()
        {
            TMapSource tmapSource = new TMapSource(@"http://t2.tianditu.com/DataServer?T=cva_w&x={x}&y={y}&l={zoom}");
            MapSources.Add(tmapSource.UniqueId, tmapSource);
        }

        public override ISpatialReference SpatialReference
        {
            get { return new MercatorProjection(); }
        }
    }
}
