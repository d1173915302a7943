<%@ WebHandler Language="C#" Class="ImageHandler" %>
using System.Drawing;
using System.Web;
using GARDENOR.MVC.Utility;

/// <summary>
/// Uploads through ImageUtil as a web application does: ?job=...&amp;to=receiver URL.
/// </summary>
public class ImageHandler : IHttpHandler
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        string to = context.Request["to"];
        switch (context.Request["job"])
        {
            case "image":
                using (var image = new Bitmap(40, 20))
                    context.Response.Write(ImageUtil.TransferFile("picture", image, to, null));
                break;
            case "posted":
                context.Response.Write(ImageUtil.TransferFile("document", context.Request.Files[0], to, null));
                break;
            case "base64":
                context.Response.Write(ImageUtil.UploadBase64Str(new HttpPostedFileWrapper(context.Request.Files[0])));
                break;
        }
    }
}
