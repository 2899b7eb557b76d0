/*
 * Tiled provider that registers one TMapSource for an imagery tile template, whose {zoom}, {y} and
 * {x} placeholders fill the tile matrix, row and column parameters, and reports a Mercator
 * projection.
 */
using Telerik.Windows.Controls.Map;

namespace Controls.MapProviders
{
    public class TMapAerialProvider : TiledProvider
    {
        public TMapAerialProvider()
        {
            TMapSource tmapSource = new TMapSource(@"http://t0.tianditu.cn/img_w/wmts?service=wmts&request=GetTile&version=1.0.0&LAYER=img&tileMatrixSet=w&TileMatrix={zoom}&TileRow={y}&TileCol={x}&style=default&format=tiles");
            MapSources.Add(tmapSource.UniqueId, tmapSource);
        }

        public override ISpatialReference SpatialReference
        {
            get { return new MercatorProjection(); }
        }
    }
}
