// Namespaces named by `using` lines of the PDF writer that hold no type of their own.
namespace DataReports.PDFExport.Security { }
namespace DataReports.PDFExport.Effects { }
namespace DataReports.PDFExport.Xmp { }
namespace DataReports.Design.UIElement { }
namespace DataReports.DataSource { }
