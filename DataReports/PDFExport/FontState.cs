using DataReports.PDFExport;

namespace DataReports.PDFExport
{
	/// <summary>
	/// A font together with its size.
	/// </summary>
    public class FontState
    {
        /// <summary>
        /// FontState is a class, so everyone holding an instance sees changes to these public
        /// fields.
        /// </summary>
        public PDFFont Font ;
        public float FontSize ;

        public FontState(PDFFont font, float fontSize)
        {
			this.Font = font;
			this.FontSize = fontSize;
        }
    }
}
