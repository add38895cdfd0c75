/*
 * Script bundle that adds a GZipTransform after the minifying transform set up by its base
 * constructor, so the minified output is then compressed.
 */
namespace Core.Web
{
    using System.Web.Optimization;

    public class ScriptBundleGZip : ScriptBundle
    {
        private readonly GZipTransform scriptTransform = new GZipTransform("text/javascript");

        public ScriptBundleGZip(string virtualPath) : base(virtualPath)
        {
            this.Transforms.Add(this.scriptTransform);
        }

        public ScriptBundleGZip(string virtualPath, string cdnPath) : base(virtualPath, cdnPath)
        {
            this.Transforms.Add(this.scriptTransform);
        }
    }
}
