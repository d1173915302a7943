/*
 * Tests the login handler end to end and the OS detection it uses. Details builds a GET request
 * with a chosen User-Agent and an optional X-Forwarded-For header, sends it through Host, and
 * splits the reply body on '|'. The test then checks the returned fields in order: client address,
 * the header the address came from, the OS and, for WeChat, the browser.
 */
using System.Net.Http;
using Xunit;

namespace GARDENOR.MVC.Utility.Tests
{
    public class LoginDetailsTests
    {
        static string[] Details(string userAgent, string forwardedFor = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "Login.ashx");
            // Skips header format checks so the user agent string is sent exactly as written.
            request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
            if (forwardedFor != null) request.Headers.Add("X-Forwarded-For", forwardedFor);
            // Blocks on the body read; the fields come back pipe-separated.
            return Host.Send(request).Content.ReadAsStringAsync().Result.Split('|');
        }

        [Fact]
        public void VisitorAddressSystemAndBrowserComeFromTheRequest()
        {
            var windows = Details("Mozilla/5.0 (Windows NT 10.0; Win64; x64)", "203.0.113.7");
            // Only the first three fields are compared for this agent.
            Assert.Equal(new[] { "203.0.113.7", "HTTP_X_FORWARDED_FOR", "Windows 10" }, new[] { windows[0], windows[1], windows[2] });

            var weChat = Details("Mozilla/5.0 (Linux; Android 10) MicroMessenger/8.0");
            // With no forwarded header the address falls back to REMOTE_ADDR, which is loopback
            // here, and the reply has exactly four fields.
            Assert.Equal(new[] { "127.0.0.1", "REMOTE_ADDR", "Linux", "MicroMessenger" }, weChat);
            Assert.Equal("Mac", LoginDetails.GetOSVersion("Mozilla/5.0 (Macintosh; Intel Mac OS X 10_15) Chrome/98.0.4758.102"));
            Assert.Equal("Windows 98", LoginDetails.GetOSVersion("Mozilla/4.0 (compatible; MSIE 5.5; Windows 98)"));
        }
    }
}
