/*
 * Wires everything in once at application start: the decimal binders, the two bundle trees, the
 * global error filter and two routes. The static Bundles collection is the one that
 * HomeController.Bundle reads for each request.
 */
namespace Core.Web.Example
{
    using System.Web.Mvc;
    using System.Web.Optimization;
    using System.Web.Routing;
    using Core.Web.Binders;
    using Core.Web.BundleConfig;

    /// <summary>
    /// Wires Core.Web in at start: the decimal binder, the bundles, the error filter and the routes.
    /// </summary>
    public partial class MvcApplication : System.Web.HttpApplication
    {
        /// <summary>
        /// Filled only in Application_Start and read by every request after it.
        /// </summary>
        public static readonly BundleCollection Bundles = new BundleCollection();

        protected void Application_Start()
        {
            ModelBinders.Binders.Add(typeof(decimal), new DecimalModelBinder());
            // Binders are looked up by exact type, so the nullable type needs its own entry.
            ModelBinders.Binders.Add(typeof(decimal?), new DecimalModelBinder());

            // A node without a key adds its files to its parent's bundle after the parent's own
            // files, so /bundles/js serves site.js and then menu.js.
            var menu = new BundleNode { fileUrls = new[] { "~/Scripts/menu.js" } };
            Bundles.AddScripts(new[] { new BundleNode { Key = "~/bundles/js", fileUrls = new[] { "~/Scripts/site.js" }, childs = new[] { menu } } });
            Bundles.AddStyles(new[] { new BundleNode { Key = "~/bundles/css", fileUrls = new[] { "~/Content/site.css", "~/Content/print.css" } } });

            // Global, so the filter covers every action, Fail included.
            GlobalFilters.Filters.Add(new LogErrorsAttribute());
            RouteTable.Routes.MapRoute("bundles", "bundles/{name}", new { controller = "Home", action = "Bundle" });
            // The single-segment pattern maps /Price to Price and an empty path to Index.
            RouteTable.Routes.MapRoute("default", "{action}", new { controller = "Home", action = "Index" });
        }
    }
}
