namespace DataReports
{
    /// <summary>
    /// Excel export options, the sibling of PdfExportSettings and ImgExportSettings. The XLSX
    /// exporter holds one but reads no setting yet.
    /// </summary>
    public class ExcelExportSettings
    {
        public ExcelExportSettings()
        {
        }
    }
}
