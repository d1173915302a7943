/*
 * Test plumbing. Settings reads the host address and the database connection string from
 * App.config as the test assembly loads. Host sends requests to the ASP.NET site at that address
 * and throws on any non-success status. Receiver is a local HTTP listener that the upload tests
 * point the code under test at.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using NPOI.SS.UserModel;

// The tests share one host and one database.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declaring this attribute type lets the compiler run Settings.Load as a module initializer on
    /// a framework that lacks the type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace GARDENOR.MVC.Utility.Tests
{
    /// <summary>
    /// App.config, read as the test assembly loads: once a test has used System.Web (HttpUtility,
    /// FormsAuthentication), Mono's ConfigurationManager reads the web configuration instead.
    /// </summary>
    static class Settings
    {
        public static string HostUrl, TestDb;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Load()
        {
            HostUrl = ConfigurationManager.AppSettings["HostUrl"];
            TestDb = ConfigurationManager.ConnectionStrings["TestDb"].ConnectionString;
            // Resolving the MySQL provider factory now does it while App.config is still the
            // configuration in use; an unregistered provider throws here, before any test runs.
            System.Data.Common.DbProviderFactories.GetFactory("MySql.Data.MySqlClient");
        }
    }

    /// <summary>
    /// Calls the handlers under tests/site, served by the ASP.NET host that scripts/setup starts.
    /// </summary>
    static class Host
    {
        static readonly string Url = Settings.HostUrl;
        static readonly HttpClient Client = new HttpClient();

        public static HttpResponseMessage Send(HttpRequestMessage request)
        {
            // Request paths are relative: HostUrl is prefixed to the original string, so it must
            // end where the path begins.
            request.RequestUri = new Uri(Url + request.RequestUri.OriginalString);
            // Result blocks until the response arrives, which keeps these helpers synchronous for
            // the tests.
            var response = Client.SendAsync(request).Result;
            Assert(response.IsSuccessStatusCode, response);
            return response;
        }

        public static HttpResponseMessage Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

        public static string Text(string path) => Get(path).Content.ReadAsStringAsync().Result;

        /// <summary>
        /// The whole response is buffered and handed to WorkbookFactory, which detects .xls or
        /// .xlsx from the bytes.
        /// </summary>
        public static IWorkbook Workbook(string path) =>
            WorkbookFactory.Create(new MemoryStream(Get(path).Content.ReadAsByteArrayAsync().Result));

        /// <summary>Posts one file as multipart form data and returns the answer's text.</summary>
        public static string PostFile(string path, byte[] file, string fileName)
        {
            var form = new MultipartFormDataContent();
            // The file goes in a single form part named "upload", carrying the given file name.
            form.Add(new ByteArrayContent(file), "upload", fileName);
            return Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = form }).Content.ReadAsStringAsync().Result;
        }

        static void Assert(bool ok, HttpResponseMessage response)
        {
            // The message includes the response body, so a server-side error shows in the test
            // failure.
            if (!ok) throw new Exception(response.StatusCode + ": " + response.Content.ReadAsStringAsync().Result);
        }
    }

    /// <summary>
    /// A multipart receiver on 127.0.0.1 that keeps the last request body and answers with its length.
    /// </summary>
    sealed class Receiver : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public string Url { get; }
        public byte[] Body { get; private set; }

        public Receiver()
        {
            // Binding to port 0 lets the OS choose a free port; it is released and then registered
            // with HttpListener.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // Requests are served one at a time on a background task; once Dispose closes the
            // listener, GetContext throws and the loop returns.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch { return; }
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    Body = body.ToArray();
                    // The "received N" answer lets a test compare what the sender got back with
                    // Body.Length.
                    byte[] answer = Encoding.UTF8.GetBytes("received " + Body.Length);
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            });
        }

        public string BodyText => Encoding.UTF8.GetString(Body);

        public void Dispose() => listener.Close();
    }
}
