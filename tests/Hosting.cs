namespace Core.Web.Tests
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.Hosting;

    /// <summary>
    /// A request with the given body and "Name: value" headers, as a web server hands it to ASP.NET.
    /// </summary>
    public class TestRequest : SimpleWorkerRequest
    {
        private readonly byte[] body;

        private readonly string[] headers;

        /// <summary>
        /// The response headers as ASP.NET sent them.
        /// </summary>
        public readonly NameValueCollection Sent = new NameValueCollection();

        public TestRequest(string body, params string[] headers) : base("x", "", TextWriter.Null)
        {
            this.body = Encoding.UTF8.GetBytes(body);
            this.headers = headers.Concat(new[] { "Content-Length: " + this.body.Length }).ToArray();
        }

        public static HttpContext Context(string body, params string[] headers)
        {
            return new HttpContext(new TestRequest(body, headers));
        }

        public override string GetKnownRequestHeader(int index)
        {
            return this.GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return this.GetUnknownRequestHeaders().Where(header => header[0] == name).Select(header => header[1]).FirstOrDefault();
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            return this.headers.Select(header => header.Split(new[] { ": " }, 2, StringSplitOptions.None)).ToArray();
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            this.Sent.Add(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            this.Sent.Add(name, value);
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return this.body;
        }
    }

    /// <summary>
    /// Runs code inside an ASP.NET application hosted in this process, where ASP.NET's cache and the site's
    /// paths work (../shared/HOST.md), on a request of its own;
    /// its Web.config is the tests' App.config.
    /// </summary>
    public class AspNetHost : MarshalByRefObject
    {
        private static readonly Lazy<AspNetHost> Host = new Lazy<AspNetHost>(() =>
        {
            string siteDir = Path.Combine(Path.GetTempPath(), "core-web-tests");
            Directory.CreateDirectory(Path.Combine(siteDir, "bin"));
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(dll, Path.Combine(siteDir, "bin", Path.GetFileName(dll)), true);
            }

            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, Path.Combine(siteDir, "Web.config"), true);
            return (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", siteDir);
        });

        public static void Run(Action<HttpContext> job, params string[] headers)
        {
            Host.Value.Invoke(job, headers);
        }

        public void Invoke(Action<HttpContext> job, string[] headers)
        {
            try
            {
                job(HttpContext.Current = TestRequest.Context("", headers));
            }
            catch (Exception exception)
            {
                // xunit's exceptions cannot cross into the test's domain; their text can.
                throw new Exception(exception.ToString());
            }
        }
    }
}
