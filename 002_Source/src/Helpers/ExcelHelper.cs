using System.Data;
using System.IO;
using System.Web;
using MiniExcelLibs;

public class ExcelHelper
{
    /// <summary>Writes dt as an .xlsx at path (relative to the current page): a header row of column names, a row a record.</summary>
    public static void TableToExcel(DataTable dt, string path)
    {
        string file = HttpContext.Current.Server.MapPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        MiniExcel.SaveAs(file, dt, true, "Sheet1", ExcelType.XLSX, null, true);
    }
}
