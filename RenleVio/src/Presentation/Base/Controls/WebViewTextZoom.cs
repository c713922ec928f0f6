namespace RenleVio.Presentation.Base.Controls
{
    /// <summary>
    /// Text zoom levels whose values are percentages, with Unknown as zero.
    /// </summary>
    public enum WebViewTextZoom
    {
        Unknown = default,
        Small = 75,
        Medium = 100,
        Large = 150
    }
}
