/*
 * Checks AddScripts and AddStyles, which turn BundleNode trees into bundles, and the GZipTransform
 * that scripts get. Tree builds a fixed tree of four files. Serve writes those files into the
 * hosted site, so GenerateBundleResponse can read them through Server.MapPath; this needs
 * AspNetHost. Process drives the transform on its own over a bare TestRequest context and returns
 * the response.
 */
namespace Core.Web.Tests
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Web;
    using System.Web.Optimization;
    using Core.Web.BundleConfig;
    using Xunit;

    public class BundleTests
    {
        /// <summary>
        /// Only the root has a key. Walking a, then child b, then its child c, then d, gives the
        /// order "a\nb\nc\nd".
        /// </summary>
        private static BundleNode Tree(string key)
        {
            var deep = new BundleNode { fileUrls = new[] { "~/c.txt" } };
            var child = new BundleNode { fileUrls = new[] { "~/b.txt" }, childs = new[] { deep } };
            return new BundleNode { Key = key, fileUrls = new[] { "~/a.txt" }, childs = new[] { child, new BundleNode { fileUrls = new[] { "~/d.txt" } } } };
        }

        /// <summary>
        /// Puts the files that Tree names into the hosted site, then builds the bundle's response as a host does.
        /// </summary>
        private static BundleResponse Serve(HttpContext http, BundleCollection bundles, string path)
        {
            foreach (string name in new[] { "a", "b", "c", "d" })
            {
                // Each file holds its own name, so the joined content shows the order the files
                // were read in.
                File.WriteAllText(http.Server.MapPath("~/" + name + ".txt"), name);
            }

            // Optimizations on, so GZipTransform acts.
            var context = new BundleContext(new HttpContextWrapper(http), path) { EnableOptimizations = true };
            return bundles.GetBundleFor(path).GenerateBundleResponse(context);
        }

        [Fact]
        public void StylesHoldOwnFilesThenChildsDepthFirst()
        {
            AspNetHost.Run(http =>
            {
                var bundles = new BundleCollection();
                bundles.AddStyles(new[] { Tree("~/css") });
                BundleResponse response = Serve(http, bundles, "~/css");
                Assert.Equal("a\nb\nc\nd", response.Content);
                Assert.Equal("text/css", response.ContentType);
            });
        }

        [Fact]
        public void ScriptsAreServedGzipped()
        {
            AspNetHost.Run(
                http =>
                {
                    var bundles = new BundleCollection();
                    bundles.AddScripts(new[] { Tree("~/js") });
                    var received = new MemoryStream();
                    // The filter must be in place before Serve, because the transform wraps
                    // whatever filter is current.
                    http.Response.Filter = received;
                    http.Response.Write(Serve(http, bundles, "~/js").Content);
                    // Flush sends the headers to TestRequest. Closing the filter, which is now the
                    // gzip stream, writes its trailer into received.
                    http.Response.Flush();
                    http.Response.Filter.Close();
                    Assert.Equal("gzip", http.Response.Headers["Content-Encoding"]);
                    var sent = ((TestRequest)((IServiceProvider)http).GetService(typeof(HttpWorkerRequest))).Sent;
                    Assert.Equal("Accept-Encoding", sent["Vary"]);
                    // The max-age of 604800 seconds is seven days.
                    Assert.Equal("private, max-age=604800", sent["Cache-Control"]);
                    var unzipped = new GZipStream(new MemoryStream(received.ToArray()), CompressionMode.Decompress);
                    Assert.Equal("a\nb\nc\nd", new StreamReader(unzipped).ReadToEnd());
                },
                "Accept-Encoding: gzip, deflate");
        }

        [Fact]
        public void NullNodeFailsNamingKeyAndEarlierNodesStay()
        {
            // The null child makes adding fail, and the message names this node's key.
            var bad = new BundleNode { Key = "~/bad", childs = new BundleNode[] { null } };
            var bundles = new BundleCollection();
            var error = Assert.Throws<ArgumentException>(() => bundles.AddScripts(new[] { Tree("~/js"), bad }));
            Assert.Equal("Ошибка, при добавлении скриптов: ~/bad", error.Message);
            error = Assert.Throws<ArgumentException>(() => bundles.AddStyles(new[] { Tree("~/css"), bad }));
            Assert.Equal("Ошибка, при добавлении стилей: ~/bad", error.Message);
            // The bundle added earlier in the same failing call stays registered.
            Assert.NotNull(bundles.GetBundleFor("~/js"));
            Assert.NotNull(bundles.GetBundleFor("~/css"));
        }

        private static HttpResponse Process(bool optimize, Stream filter, params string[] headers)
        {
            var http = TestRequest.Context("", headers);
            // Set before Process, so the transform wraps this stream or leaves it alone.
            http.Response.Filter = filter;
            var context = new BundleContext(new HttpContextWrapper(http), "~/js") { EnableOptimizations = optimize };
            new GZipTransform("text/javascript").Process(context, new BundleResponse());
            return http.Response;
        }

        [Fact]
        public void GZipTransformPrefersGzipThenDeflateAndLeavesCompressedOrUnoptimizedAlone()
        {
            // When only deflate is accepted, the filter becomes a DeflateStream.
            var response = Process(true, new MemoryStream(), "Accept-Encoding: deflate");
            Assert.IsType<DeflateStream>(response.Filter);
            Assert.Equal("deflate", response.Headers["Content-Encoding"]);

            // Without Accept-Encoding nothing is compressed, but Vary is still set.
            response = Process(true, new MemoryStream());
            Assert.IsType<MemoryStream>(response.Filter);
            Assert.Null(response.Headers["Content-Encoding"]);
            Assert.Equal("Accept-Encoding", response.Headers["Vary"]);

            // A filter that already compresses is left as it is, and no Vary header is added.
            var compressed = new GZipStream(new MemoryStream(), CompressionMode.Compress);
            response = Process(true, compressed, "Accept-Encoding: gzip");
            Assert.Same(compressed, response.Filter);
            Assert.Null(response.Headers["Vary"]);

            // With optimizations off the transform does nothing, even though gzip is accepted.
            response = Process(false, new MemoryStream(), "Accept-Encoding: gzip");
            Assert.IsType<MemoryStream>(response.Filter);
            Assert.Null(response.Headers["Vary"]);
        }
    }
}
