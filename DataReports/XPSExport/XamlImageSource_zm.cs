namespace DataReports.XPSExport
{
    /// <summary>
    /// Stores an image for the page being built and returns its key, marked with "%WPFPRINT%".
    /// </summary>
    internal delegate string XamlImageSource_zm(System.Drawing.Image img);
}
