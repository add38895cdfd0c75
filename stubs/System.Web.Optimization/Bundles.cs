// Stand-in for Microsoft.AspNet.Web.Optimization, which is not served here: bundles of files joined in
// include order and passed through their transforms. No minifier, no bundle handler: the host finds the
// bundle with BundleCollection.GetBundleFor and writes what GenerateBundleResponse gives.
namespace System.Web.Optimization
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Changes a bundle's response before it is written.
    /// </summary>
    public interface IBundleTransform
    {
        void Process(BundleContext context, BundleResponse response);
    }

    /// <summary>
    /// The request a bundle is built for.
    /// </summary>
    public class BundleContext
    {
        public BundleContext(HttpContextBase httpContext, string bundleVirtualPath)
        {
            this.HttpContext = httpContext;
            this.BundleVirtualPath = bundleVirtualPath;
        }

        public HttpContextBase HttpContext { get; }

        public string BundleVirtualPath { get; }

        public bool EnableOptimizations { get; set; }
    }

    /// <summary>
    /// The text of a bundle and its content type.
    /// </summary>
    public class BundleResponse
    {
        public string Content { get; set; }

        public string ContentType { get; set; }
    }

    /// <summary>
    /// Files of the site served as one response under a virtual path.
    /// </summary>
    public class Bundle
    {
        private readonly List<string> virtualPaths = new List<string>();

        private readonly string contentType;

        protected Bundle(string virtualPath, string contentType)
        {
            this.Path = virtualPath;
            this.contentType = contentType;
        }

        public string Path { get; }

        public IList<IBundleTransform> Transforms { get; } = new List<IBundleTransform>();

        public Bundle Include(params string[] virtualPaths)
        {
            this.virtualPaths.AddRange(virtualPaths);
            return this;
        }

        /// <summary>
        /// Reads the included files from the site's folder, joins them in include order, then runs each transform in order.
        /// </summary>
        public BundleResponse GenerateBundleResponse(BundleContext context)
        {
            var response = new BundleResponse
            {
                Content = string.Join("\n", this.virtualPaths.Select(path => File.ReadAllText(context.HttpContext.Server.MapPath(path)))),
                ContentType = this.contentType,
            };
            foreach (var transform in this.Transforms)
            {
                transform.Process(context, response);
            }

            return response;
        }
    }

    /// <summary>
    /// A bundle of scripts; the CDN path is not used by this stand-in.
    /// </summary>
    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath, "text/javascript")
        {
        }

        public ScriptBundle(string virtualPath, string cdnPath) : this(virtualPath)
        {
        }
    }

    /// <summary>
    /// A bundle of style sheets; the CDN path is not used by this stand-in.
    /// </summary>
    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath, "text/css")
        {
        }

        public StyleBundle(string virtualPath, string cdnPath) : this(virtualPath)
        {
        }
    }

    /// <summary>
    /// The site's bundles.
    /// </summary>
    public class BundleCollection
    {
        private readonly List<Bundle> bundles = new List<Bundle>();

        public void Add(Bundle bundle)
        {
            this.bundles.Add(bundle);
        }

        public Bundle GetBundleFor(string virtualPath)
        {
            return this.bundles.FirstOrDefault(bundle => string.Equals(bundle.Path, virtualPath, StringComparison.OrdinalIgnoreCase));
        }
    }
}
