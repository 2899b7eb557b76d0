/*
 * Tiled provider that registers one TMapSource whose template puts {zoom}, {y} and {x} into tile
 * matrix, row and column parameters, and uses a Mercator projection.
 */
using Telerik.Windows.Controls.Map;

namespace Controls.MapProviders
{
    public class TMapRoadProvider : TiledProvider
    {
        public TMapRoadProvider()
        {
            TMapSource tmapSource = new TMapSource(@"http://t2.tianditu.cn/cia_w/wmts?service=wmts&request=GetTile&version=1.0.0&LAYER=cia&tileMatrixSet=w&TileMatrix={zoom}&TileRow={y}&TileCol={x}&style=default&format=tiles");
            MapSources.Add(tmapSource.UniqueId, tmapSource);
        }

        public override ISpatialReference SpatialReference
        {
            get { return new MercatorProjection(); }
        }
    }
}
