namespace Brimeto.Rw.OxyPlotExtensions;

/// <summary>
/// The viewing style of the map tiles that HttpTileMapImageProvider downloads.
/// </summary>
public enum MapTileType
{
    Default,
    Satellite
}
