/*
 * Style bundle that adds a GZipTransform after the minifying transform set up by its base
 * constructor, so the minified CSS is then compressed.
 */
namespace Core.Web
{
    using System.Web.Optimization;

    public class StyleBundleGZip : StyleBundle
    {
        private readonly GZipTransform styleTransform = new GZipTransform("text/css");

        public StyleBundleGZip(string virtualPath) : base(virtualPath)
        {
            this.Transforms.Add(this.styleTransform);
        }

        public StyleBundleGZip(string virtualPath, string cdnPath) : base(virtualPath, cdnPath)
        {
            this.Transforms.Add(this.styleTransform);
        }
    }
}
