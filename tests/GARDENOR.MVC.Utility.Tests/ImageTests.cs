/*
 * Tests the image helpers: thumbnail sizing and saving, Base64 thumbnails, and multipart file
 * transfer to a local Receiver, both in process and through the test host's Image.ashx handler.
 * Png makes a blank PNG of a given size in a stream rewound to 0, and Gif assembles a tiny GIF
 * with a chosen number of frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace GARDENOR.MVC.Utility.Tests
{
    public class ImageTests
    {
        static MemoryStream Png(int width, int height)
        {
            var stream = new MemoryStream();
            using (var image = new Bitmap(width, height)) image.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void ThumbnailsAreTrimmedOrFittedAndSavedBesideTheOriginal()
        {
            using (var image = new Bitmap(400, 200))
            {
                // Shrinking 400x200 into 100x100: trimming gives exactly 100x100, while fitting
                // keeps the 2:1 ratio as 100x50.
                Assert.Equal(new Size(100, 100), ImageUtil.ThumbnailBaseFun(image, 100, 100, true).Size);
                Assert.Equal(new Size(100, 50), ImageUtil.ThumbnailBaseFun(image, 100, 100, false).Size);
                // A 401x198 request on the 400x200 image, wider than the source, is expected to
                // yield null.
                Assert.Null(ImageUtil.ThumbnailBaseFun(image, 401, 198, false));

                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                image.Save(Path.Combine(dir, "a.png"), ImageFormat.Png);
                // ThumbnailSave writes next to the original under the same name prefixed with
                // "TB_", fitted to 100x50.
                ImageUtil.ThumbnailSave(Path.Combine(dir, "a.png"), 100, 100);
                using (var thumbnail = Image.FromFile(Path.Combine(dir, "TB_a.png")))
                    Assert.Equal(new Size(100, 50), thumbnail.Size);
            }

            var small = Png(100, 100);
            // A 100x100 image already fits in 100x100, so its Base64 must be that of the original
            // PNG bytes unchanged.
            Assert.Equal(Convert.ToBase64String(small.ToArray()), ImageUtil.ThumbnailBase64Str(small, 100, 100));
            byte[] jpeg = Convert.FromBase64String(ImageUtil.ThumbnailBase64Str(Png(400, 200), 100, 100, true));
            // With trimming on, the result is checked by its first two bytes to be JPEG data.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
        }

        /// <summary>A GIF of 1x1 frames; with the NETSCAPE2.0 loop block it is animated.</summary>
        static byte[] Gif(int frames, bool animated)
        {
            // The byte runs are appended unchanged; only the per-frame run repeats, once for each
            // frame.
            var gif = new List<byte>(Encoding.ASCII.GetBytes("GIF89a"));
            gif.AddRange(new byte[] { 1, 0, 1, 0, 0x80, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF });
            if (animated)
            {
                gif.AddRange(new byte[] { 0x21, 0xFF, 11 });
                gif.AddRange(Encoding.ASCII.GetBytes("NETSCAPE2.0"));
                gif.AddRange(new byte[] { 3, 1, 0, 0, 0 });
            }
            for (int i = 0; i < frames; i++)
                gif.AddRange(new byte[] { 0x21, 0xF9, 4, 0, 10, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0 });
            gif.Add(0x3B);
            return gif.ToArray();
        }

        [Fact]
        public void TransferFileSendsTheFileAndFormFieldsAndTellsAnAnimatedGif()
        {
            using (var receiver = new Receiver())
            {
                string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
                File.WriteAllBytes(path, Encoding.ASCII.GetBytes("file-bytes"));
                // The file is posted under the field "document" along with the form field album=7,
                // and the receiver's answer is returned as is.
                string answer = ImageUtil.TransferFile("document", path, receiver.Url, new Dictionary<string, string> { { "album", "7" } });
                Assert.Equal("received " + receiver.Body.Length, answer);
                Assert.Contains("name=\"album\"\r\n\r\n7\r\n", receiver.BodyText);
                Assert.Contains("name=\"document\"; filename=\"" + Path.GetFileName(path) + "\"", receiver.BodyText);
                Assert.Contains("\r\n\r\nfile-bytes\r\n", receiver.BodyText);
                // The body's first line is the opening boundary, so the body must end with the
                // file bytes, that boundary and the closing "--", which puts the file part last.
                string boundary = receiver.BodyText.Substring(0, receiver.BodyText.IndexOf("\r\n"));
                Assert.EndsWith("\r\nfile-bytes\r\n" + boundary + "--\r\n", receiver.BodyText);

                byte[] animated = Gif(200, true);
                // 200 frames push the file past 4096 bytes before it is uploaded.
                Assert.True(animated.Length > 4096);
                // The instance keeps IsAnimatedGif from its last transfer, so the second,
                // single-frame upload must set it back to false.
                var upload = new ImageUtil(receiver.Url, "gif", null);
                upload.TransferFile(new MemoryStream(animated), "a.gif");
                Assert.True(upload.IsAnimatedGif);
                upload.TransferFile(new MemoryStream(Gif(1, false)), "b.gif");
                Assert.False(upload.IsAnimatedGif);
            }
        }

        [Fact]
        public void TransferFileOfAnImageOrAPostedFileReachesTheReceiverFromTheHost()
        {
            using (var receiver = new Receiver())
            {
                // The host handler makes an image and sends it to the receiver, whose URL is
                // passed escaped in the query string.
                string answer = Host.Text("Image.ashx?job=image&to=" + Uri.EscapeDataString(receiver.Url));
                Assert.Equal("received " + receiver.Body.Length, answer);
                Assert.Contains("name=\"picture\"; filename=\"", receiver.BodyText);
                // The offset is found in the decoded text and then used on the raw bytes, which
                // holds while the part headers before it are single-byte text; the content must
                // start as JPEG data.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, receiver.Body.Skip(receiver.BodyText.IndexOf("\r\n\r\n") + 4).Take(2));

                // A file posted to the handler is forwarded under "document" and keeps its
                // original name p.txt.
                answer = Host.PostFile("Image.ashx?job=posted&to=" + Uri.EscapeDataString(receiver.Url), Encoding.ASCII.GetBytes("posted-bytes"), "p.txt");
                Assert.Equal("received " + receiver.Body.Length, answer);
                Assert.Contains("name=\"document\"; filename=\"p.txt\"", receiver.BodyText);
                Assert.Contains("\r\n\r\nposted-bytes\r\n", receiver.BodyText);
            }
        }

        [Fact]
        public void UploadBase64StrOfAPostedFileEncodesItsBytes()
        {
            byte[] file = Png(3, 3).ToArray();
            // The handler must answer with the Base64 of exactly the posted bytes.
            Assert.Equal(Convert.ToBase64String(file), Host.PostFile("Image.ashx?job=base64", file, "p.png"));
        }
    }
}
