namespace Microsoft.WIC.DeskMan.DeskSorter.Schema
{
    /// <summary>
    /// How the wallpaper image fills the desktop.
    /// </summary>
    public enum WallpaperStyle
    {
        Center,

        Tile,

        Stretch,
    }
}
