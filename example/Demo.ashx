<%@ WebHandler Language="C#" Class="Demo" %>
using System.Web;
using GARDENOR.MVC.Utility;

/// <summary>
/// Sends the library's demo workbook as a download.
/// </summary>
public class Demo : IHttpHandler
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        ExcelDemo.Demo(ExcelVersion.V2007, context.Server.MapPath("~/App_Data/ExcelDemo.xlsx"));
    }
}
