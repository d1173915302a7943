/*
 * Encodes images as Base64, makes JPEG thumbnails, and posts a file plus extra form fields to a
 * URL as multipart/form-data, returning the response body as text. The thumbnail helpers all go
 * through ThumbnailBaseFun, which returns null when the image is already close to the requested
 * size, so callers fall back to the original bytes or file. Every upload ends in the instance
 * TransferFile(Stream, string), which keeps the first block sent in RequestBytes for
 * IsAnimatedGif. The static TransferFile overloads build a one-shot instance, send, then call
 * Close.
 */
using System;
using System.Web;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace GARDENOR.MVC.Utility
{
    public class ImageUtil
    {
        private string PostUrl;
        private string UploadInputName;
        /// <summary>
        /// Written as plain form parts before the file part, in the dictionary's enumeration order;
        /// null means none.
        /// </summary>
        private Dictionary<string, string> PostOtherValue;
        byte[] RequestBytes;
        /// <summary>
        /// Sent as the file part's Content-Type; the static helpers never change this default.
        /// </summary>
        public string FileContentType = "application/octet-stream";
        public ImageUtil(string PostUrl, string UploadInputName, Dictionary<string, string> PostOtherValue)
        {
            this.PostUrl = PostUrl;
            this.UploadInputName = UploadInputName;
            this.PostOtherValue = PostOtherValue;
        }

        /// <summary>
        /// The posted file's input stream is disposed after encoding and cannot be read again.
        /// </summary>
        public static string UploadBase64Str(HttpPostedFileBase hpfb)
        {
            using (var stream = hpfb.InputStream)
            {
                return UploadBase64Str(stream);
            }
        }
        /// <summary>
        /// Rewinds first, so the stream must be seekable and is always encoded from its start; the
        /// buffer is sized from Length and filled one byte per Read call.
        /// </summary>
        public static string UploadBase64Str(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var buffer = new byte[stream.Length];
            for (int offset = 0; offset < stream.Length; offset++)
                stream.Read(buffer, offset, 1);
            return Convert.ToBase64String(buffer);
        }

        public static string ThumbnailBase64Str(Stream imageStream, int width, int height, bool trim = false)
        {
            var originImage = Image.FromStream(imageStream);
            var oWidth = originImage.Width;
            var oHeight = originImage.Height;
            // Uses the signed difference, so any image no more than 2% larger than the target in
            // both dimensions is returned unscaled, smaller ones included: target 100x100 with
            // original 101x50 gives 0.01 and -0.5, both under 0.02. ThumbnailBaseFun's absolute
            // test would resize that same image.
            if (((oWidth - width) * 1.0f / width < 0.02f) && ((oHeight - height) * 1.0f / height < 0.02f))
            {
                // Image.FromStream has already read the stream; UploadBase64Str seeks back, so the
                // original encoded bytes are returned rather than a JPEG.
                using (originImage) return UploadBase64Str(imageStream);
            }
            else
                using (originImage) return ThumbnailBase64Str(originImage, width, height, trim);
        }

        public static string ThumbnailBase64Str(Image originImage, int width, int height, bool trim = false)
        {
            var img = ThumbnailBaseFun(originImage, width, height, trim);
            if (img == null)
            {
                MemoryStream stream = new MemoryStream();
                // Save leaves the position at the end; UploadBase64Str's seek to the start is what
                // lets it read the JPEG back.
                originImage.Save(stream, ImageFormat.Jpeg);
                return UploadBase64Str(stream);
            }
            else
            {
                MemoryStream stream = new MemoryStream();
                using (img) img.Save(stream, ImageFormat.Jpeg);
                return UploadBase64Str(stream);
            }
        }
        /// <summary>
        /// Returns a new bitmap that the caller owns and must dispose, or null when both dimensions
        /// are within 2% of the target in either direction. With trim the output is exactly width x
        /// height, scaled by the smaller ratio and centre-cropped; without trim the whole image
        /// fits in the box by the larger ratio, so one side may come out shorter.
        /// </summary>
        public static Image ThumbnailBaseFun(Image originImage, int width, int height, bool trim)
        {
            var oWidth = originImage.Width;
            var oHeight = originImage.Height;

            if ((Math.Abs(width - oWidth)) * 1.0f / width < 0.02f && (Math.Abs(height - oHeight) * 1.0f / height * 1.0f) < 0.02f)
            {
                //图片非常相似，最佳查看比例 98%~102% 则直接显示原图
                return null;
            }
            Point orignPoint = new Point(0, 0);//裁剪起始位置
            Point thumbnailPoint = new Point(0, 0);
            Size orignSize = new Size(originImage.Width, originImage.Height);//裁剪大小 
            if (trim)
            {
                //以最小的比例为准，进行等比例缩放，再裁剪成指定大小
                float multi = Math.Min(oWidth * 1.0f / width, oHeight * 1.0f / height);
                var sz = new SizeF(originImage.Width / multi, originImage.Height / multi);
                orignPoint = new Point(CUtil.Round((sz.Width - width) / 2, 0), CUtil.Round((sz.Height - height) / 2, 0));//计算裁剪起始坐标
                // With those numbers the source offset is (-(200-400)/2, -(200-200)/2) = (100, 0).
                thumbnailPoint = new Point	//因起始位置大于原始图片坐标，所以设置背景色为白色。
                (
                    CUtil.Round(-(width * (multi) - originImage.Width) / 2, 0),
                    CUtil.Round(-(height * (multi) - originImage.Height) / 2, 0)
                );
                // And the source size is (200, 200), so the centred 200x200 square of the original
                // fills the 100x100 canvas.
                orignSize = new Size(CUtil.Round(width * multi, 0), CUtil.Round(height * multi, 0));	//根据原始图片size计算出裁剪大小
            }
            else
            {
                //以最大的比例为准，进行等比例缩放，得到缩略图，原始图片的大小全部都显示出来
                float multi = Math.Max(oWidth * 1.0f / width, oHeight * 1.0f / height);
                width = CUtil.Round(oWidth / multi, 0);
                height = CUtil.Round(oHeight / multi, 0);
            }

            Image thumbnailImg = new Bitmap(width, height);//创建新的画布

            Graphics gpcs = Graphics.FromImage(thumbnailImg); //从指定的位图新的 System.Drawing.Graphics

            gpcs.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High; //设置输出质量
            gpcs.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;//输出图片抗噪点
            // White fills any canvas area the source rectangle leaves uncovered, e.g. where a crop
            // rectangle extends past the original's edges.
            gpcs.Clear(Color.White);//指定背景色为白色
            //输出图片
            gpcs.DrawImage(originImage,
                new Rectangle(new Point(0, 0), thumbnailImg.Size),	//目标位置
                new Rectangle(thumbnailPoint, orignSize),	//原图位置
                GraphicsUnit.Pixel
                );
            gpcs.Dispose();
            return thumbnailImg;
        }
        public static void ThumbnailSave(string ImagePath, int width, int height, bool trim = false, string Perfix = "TB_")
        {
            Image img;
            // The original is disposed as soon as the thumbnail exists, releasing the file
            // Image.FromFile opened before the copy or save below.
            using (var originImage = Image.FromFile(ImagePath)) img = ThumbnailBaseFun(originImage, width, height, trim);
            if (img == null)
            {
                //图片非常相似，直接复制图片
                File.Copy(ImagePath, GetThumbnailPath(ImagePath, Perfix));
                return;
            }
            // Always JPEG data, whatever extension the original's name carries.
            using (img) img.Save(GetThumbnailPath(ImagePath, Perfix), ImageFormat.Jpeg);
        }
        /// <summary>
        /// Prefixes only the last segment and normalises separators: "C:\a\b.png" gives
        /// "C:/a/TB_b.png", "b.png" gives "TB_b.png", null or empty gives "".
        /// </summary>
        public static string GetThumbnailPath(string OriginPath, string Perfix = "TB_")
        {
            if (string.IsNullOrEmpty(OriginPath)) return "";
            OriginPath = OriginPath.Replace("\\", "/");
            string Path = "";
            int s = OriginPath.LastIndexOf("/");
            if (s == -1)
            {
                Path = Perfix + OriginPath;
            }
            else
            {
                Path = OriginPath.Substring(0, s + 1);
                Path = Path + Perfix + OriginPath.Substring(s + 1);
            }
            return Path;
        }
        /// <summary>
        /// The returned stream is positioned at its end and belongs to the caller, who must rewind
        /// it before reading.
        /// </summary>
        public static MemoryStream ImageToStream(Image image)
        {
            MemoryStream ms = new MemoryStream();
            image.Save(ms, ImageFormat.Jpeg);
            return ms;
        }

        #region 文件传输

        /// <summary>
        /// Reads only RequestBytes, so it reflects just the first block of the latest upload and is
        /// false before any send. The result is cached in _IsAnimatedGif until TransferFile resets
        /// it.
        /// </summary>
        public bool IsAnimatedGif
        {
            get
            {
                if (_IsAnimatedGif == null)
                {
                    if (RequestBytes == null) return false;
                    try
                    {
                        // Set before the checks so the early return on a missing "GIF89" still
                        // caches false.
                        _IsAnimatedGif = false;
                        string data = Encoding.UTF8.GetString(RequestBytes);
                        string headerString = "GIF89";
                        if (data.IndexOf(headerString) == -1) return false;
                        // Requires character 11 directly before "NETSCAPE2.0" and character 33 two
                        // positions before the match; a match at index 0 or 1 makes the lookup
                        // throw, and the catch records false.
                        int startIndex = data.IndexOf((char)11 + "NETSCAPE2.0");
                        if (startIndex != -1 && data[startIndex - 2] == (char)33)
                            _IsAnimatedGif = true;
                    }
                    catch
                    {
                        _IsAnimatedGif = false;
                    }
                }
                return _IsAnimatedGif.Value;
            }
        }
        private Nullable<bool> _IsAnimatedGif = null;

        Stream sourceStream;
        string sourceFileName;
        /// <summary>
        /// Sends the extra fields, then the file part named by UploadInputName and sourceFileName,
        /// then the closing boundary. The source stream is closed in every completed path; the
        /// reply is decoded as UTF-8.
        /// </summary>
        public string TransferFile(Stream sourceStream, string sourceFileName)
        {
            Uri uri = new Uri(this.PostUrl);
            // The boundary is the current tick count in hex; it must not occur inside any field
            // value or file content.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x"); //分隔符
            byte[] endBoundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n"); //定义最后数据分隔线

            StringBuilder sb = new StringBuilder();

            //组织表单字段数据

            if (this.PostOtherValue != null)
            {
                foreach (string key in this.PostOtherValue.Keys)
                {
                    sb.Append("--");
                    sb.Append(boundary);
                    sb.Append("\r\n");
                    sb.Append("Content-Disposition: form-data; name=\"" + key + "\"\r\n\r\n");
                    sb.Append(this.PostOtherValue[key]);
                    sb.Append("\r\n");
                }
            }

            sb.Append("--");
            sb.Append(boundary);
            sb.Append("\r\n");

            sb.Append("Content-Disposition: form-data; name=\"");
            sb.Append(this.UploadInputName);
            sb.Append("\"; filename=\"");
            sb.Append(sourceFileName);
            sb.Append("\"");
            sb.Append("\r\n");
            sb.Append("Content-Type: ");
            sb.Append(this.FileContentType);
            sb.Append("\r\n");
            sb.Append("\r\n");
            string paramHeader = sb.ToString();
            // Measured after UTF-8 encoding, so non-ASCII names and values are counted in bytes
            // for ContentLength.
            byte[] paramHeaderBytes = Encoding.UTF8.GetBytes(paramHeader);

            HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(uri);
            webrequest.ContentType = "multipart/form-data; boundary=" + boundary;
            webrequest.Method = "POST";
            // With write buffering off, ContentLength must be set before GetRequestStream and the
            // bytes written must match it exactly.
            webrequest.AllowWriteStreamBuffering = false;

            // Assumes the source is seekable, positioned at its start, and yields exactly
            // sourceStream.Length bytes.
            webrequest.ContentLength = paramHeaderBytes.Length + sourceStream.Length + endBoundaryBytes.Length;

            Stream requestStream = webrequest.GetRequestStream();
            // 写入文件
            requestStream.Write(paramHeaderBytes, 0, paramHeaderBytes.Length);
            // Capped at 4096; an empty source gives an empty buffer, so Read returns 0 at once and
            // only the headers and closing boundary are sent.
            byte[] buffer = new byte[Math.Min(4096, (int)sourceStream.Length)];
            int bytesRead = 0;
            // Cleared first so the copy below captures this upload's block, not an earlier one's.
            RequestBytes = null;
            while ((bytesRead = sourceStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                requestStream.Write(buffer, 0, bytesRead);
                // Keeps a copy of the first block read for IsAnimatedGif.
                if (RequestBytes == null) RequestBytes = (byte[])buffer.Clone();
            }
            sourceStream.Close();
            requestStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
            WebResponse responce = webrequest.GetResponse();
            Stream s = responce.GetResponseStream();
            StreamReader sr = new StreamReader(s, Encoding.UTF8);
            string result = sr.ReadToEnd();
            sourceStream.Close();
            requestStream.Close();
            s.Close();
            sr.Close();

            // Clearing the cache makes IsAnimatedGif re-evaluate against the block just sent.
            _IsAnimatedGif = null;
            return result;
        }

        /// <summary>
        /// Images and UseManyTimes uploads go through a temporary .jpg under ~/UploadFiles/, sent
        /// under its own file name and deleted after sending, even when the upload fails. This
        /// path needs HttpContext.Current, so it only works on a request thread. Other posted
        /// files are streamed directly.
        /// </summary>
        public string TransferFile<T>(T sourcePostedFile, bool UseManyTimes = false)
        {
            // Image inputs always take the temporary-file path; the direct path handles only the
            // posted-file types getInfo recognises.
            bool NeedTmpFile = false;
            if (UseManyTimes || sourcePostedFile is Image)
            {
                NeedTmpFile = true;
            }
            if (!NeedTmpFile)
            {
                // A type getInfo does not recognise leaves sourceStream and sourceFileName as they
                // were.
                getInfo(sourcePostedFile);
                return TransferFile(sourceStream, sourceFileName);
            }

            //获取文件上传根目录
            string uploadFolder = HttpContext.Current.Server.MapPath("~/UploadFiles/").Replace(@"\", "/");
            if (!Directory.Exists(uploadFolder))
            {
                Directory.CreateDirectory(uploadFolder);
            }
            uploadFolder = uploadFolder.TrimEnd('/');
            // A fresh GUID per call keeps concurrent uploads from sharing a file; the .jpg
            // extension is used whatever the content.
            string WebPath = uploadFolder + "/" + Guid.NewGuid().ToString() + ".jpg";
            SaveAs(sourcePostedFile, WebPath);//保存文件
            FileStream WebFs = new FileStream(WebPath, FileMode.Open, FileAccess.Read);
            try
            {
                return TransferFile(WebFs, Path.GetFileName(WebPath));
            }
            finally
            {
                // TransferFile closes the stream on success; disposing here also covers a failure,
                // and must come before File.Delete since an open handle could block the delete.
                WebFs.Dispose();
                File.Delete(WebPath);
            }
        }
        void getInfo(object sourcePostedFile)
        {
            if (sourcePostedFile is HttpPostedFileBase)
            {
                HttpPostedFileBase pFile = (HttpPostedFileBase)sourcePostedFile;
                this.sourceFileName = pFile.FileName;
                this.sourceStream = pFile.InputStream;
            }
            else if (sourcePostedFile is HttpPostedFile)
            {
                HttpPostedFile pFile = (HttpPostedFile)sourcePostedFile;
                this.sourceFileName = pFile.FileName;
                this.sourceStream = pFile.InputStream;
            }
            else if (sourcePostedFile is Image)
            {
                this.sourceFileName = "A.jpg";
                this.sourceStream = null;
            }
        }
        /// <summary>
        /// Posted files are written byte for byte, so the temporary .jpg holds whatever format was
        /// uploaded; only Image inputs are encoded as JPEG.
        /// </summary>
        void SaveAs(object sourcePostedFile, string filename)
        {
            if (sourcePostedFile is HttpPostedFileBase)
            {
                HttpPostedFileBase pFile = (HttpPostedFileBase)sourcePostedFile;
                pFile.SaveAs(filename);
            }
            else if (sourcePostedFile is HttpPostedFile)
            {
                HttpPostedFile pFile = (HttpPostedFile)sourcePostedFile;
                pFile.SaveAs(filename);
            }
            else if (sourcePostedFile is Image)
            {
                Image pFile = (Image)sourcePostedFile;
                pFile.Save(filename, ImageFormat.Jpeg);
            }
        }
        #region Static
        /// <summary>
        /// After this, IsAnimatedGif reports false unless it already cached a value since the last
        /// upload.
        /// </summary>
        public void Close()
        {
            RequestBytes = null;
        }
        /// <summary>
        /// The FileStream opened here is closed by the instance TransferFile once sending
        /// completes; the part's file name is the last segment of sourcePath.
        /// </summary>
        public static string TransferFile(string uploadInputName, string sourcePath, string postUrl, Dictionary<string, string> PostOtherValue)
        {
            return TransferFile(uploadInputName, Path.GetFileName(sourcePath), new FileStream(sourcePath, FileMode.Open, FileAccess.Read), postUrl, PostOtherValue);
        }
        public static string TransferFile(string uploadInputName, Image image, string postUrl, Dictionary<string, string> PostOtherValue)
        {
            var imageUtil = new ImageUtil(postUrl, uploadInputName, PostOtherValue);
            string s = imageUtil.TransferFile(image, true);
            imageUtil.Close();
            return s;
        }
        /// <summary>
        /// With UseManyTimes false the posted file's InputStream is sent directly and closed
        /// afterwards, so it cannot be read again.
        /// </summary>
        public static string TransferFile(string uploadInputName, HttpPostedFileBase sourcePostedFile, string postUrl, Dictionary<string, string> PostOtherValue, bool UseManyTimes = false)
        {
            var imageUtil = new ImageUtil(postUrl, uploadInputName, PostOtherValue);
            string s = imageUtil.TransferFile(sourcePostedFile, UseManyTimes);
            imageUtil.Close();
            return s;
        }
        public static string TransferFile(string uploadInputName, HttpPostedFile sourcePostedFile, string postUrl, Dictionary<string, string> PostOtherValue, bool UseManyTimes = false)
        {
            var imageUtil = new ImageUtil(postUrl, uploadInputName, PostOtherValue);
            string s = imageUtil.TransferFile(sourcePostedFile, UseManyTimes);
            imageUtil.Close();
            return s;
        }
        static string TransferFile(string uploadInputName, string sourceFileName, Stream sourceStream, string postUrl, Dictionary<string, string> PostOtherValue)
        {
            var imageUtil = new ImageUtil(postUrl, uploadInputName, PostOtherValue);
            string s = imageUtil.TransferFile(sourceStream, sourceFileName);
            imageUtil.Close();
            return s;
        }
        #endregion
        #endregion
    }
}
