<%@ WebHandler Language="C#" Class="LoginHandler" %>
using System.Web;
using GARDENOR.MVC.Utility;

/// <summary>
/// Answers the visitor's details as LoginDetails reads them: ip|ip_type|OS|browser.
/// </summary>
public class LoginHandler : IHttpHandler
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        var info = LoginDetails.GetUserLoginIpInfo();
        context.Response.Write(info.ip + "|" + info.ip_type + "|" + LoginDetails.GetOSName() + "|" + LoginDetails.GetBrowserName());
    }
}
