/*
 * Runs one example action for each Core.Web helper and writes what the helper gives as plain text
 * or JSON. Teas is the loader that Search hands to the cache under the key "teas", and ClearSearch
 * drops that key. Bundle answers the "bundles" route from MvcApplication and reads its static
 * Bundles collection. Admin sits behind the role filter. Fail throws, so the LogErrorsAttribute
 * registered globally at start logs the error and answers it.
 */
namespace Core.Web.Example
{
    using System;
    using System.Collections.Generic;
    using System.Web.Mvc;
    using System.Web.Optimization;
    using Core.Web.Binders;
    using Core.Web.Helpers;
    using Core.Web.Security.Principal;
    using SystemExt;

    /// <summary>
    /// One action for each helper of Core.Web.
    /// </summary>
    public class HomeController : Controller
    {
        /// <summary>
        /// The shape that the JSON binder fills from the whole request body of an Order post.
        /// </summary>
        public class TeaOrder
        {
            public string Name { get; set; }

            public int Count { get; set; }
        }

        /// <summary>
        /// Builds a new array on each call. The cache calls it only when the key is empty:
        /// CacheTests count one load until ClearCache.
        /// </summary>
        private static IEnumerable<Pair> Teas()
        {
            return new[] { new Pair("Earl Grey", 1), new Pair("Sencha", 2), new Pair("Darjeeling", 3), new Pair("Assam", 4), new Pair("Lapsang Souchong", 5) };
        }

        public ActionResult Index()
        {
            return this.Content("Core.Web example: /Price /Order /bundles/js /bundles/css /Search /ClearSearch /Download /Subscribe /Notify /Admin /Fail");
        }

        public ActionResult Price(decimal? price)
        {
            // CreateJson wraps the object with status 200, so a price of 1,5 or 1.5 gives
            // {"success":true,"value":{"price":1.5,"valid":true}}. Text that is not a number gives
            // a null price and valid false, because the default binder records a model-state
            // error.
            return this.Content(this.Response.CreateJson(new { price, valid = this.ModelState.IsValid }), "application/json");
        }

        [HttpPost]
        public ActionResult Order([ModelBinder(typeof(JsonModelBinder))] TeaOrder order)
        {
            return this.Content(this.Response.CreateJson(order), "application/json");
        }

        /// <summary>
        /// The host's part of bundling: finds the bundle, builds its response with optimizations on and writes it.
        /// </summary>
        public ActionResult Bundle(string name)
        {
            // The route turns /bundles/js into "~/bundles/js". GetBundleFor matches it ignoring
            // case and gives null for a name with no bundle.
            string path = "~/bundles/" + name;
            // Optimizations must be on, because BundleTests show that GZipTransform leaves the
            // response alone when they are off.
            var context = new BundleContext(this.HttpContext, path) { EnableOptimizations = true };
            BundleResponse response = MvcApplication.Bundles.GetBundleFor(path).GenerateBundleResponse(context);
            return this.Content(response.Content, response.ContentType);
        }

        public ActionResult Search(string query)
        {
            // The null query becomes empty. The last argument caps the number of results, as the
            // count passed in CacheTests shows.
            return this.Json(CacheHelper.SearchWithCache(System.Web.HttpContext.Current, query ?? "", "teas", Teas, 1, 3), JsonRequestBehavior.AllowGet);
        }

        public ActionResult ClearSearch()
        {
            CacheHelper.ClearCache("teas");
            return this.Content("cleared");
        }

        public ActionResult Download()
        {
            // Sets an attachment content-disposition, the content type and utf-8, and turns
            // buffering off before the body is written (see ResponseTests).
            this.Response.InitByLoad("teas.csv", "text/csv");
            return this.Content("name;id\nSencha;2\n");
        }

        public ActionResult Subscribe(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                // Sets 400 on the current context, so the text below goes out with that status.
                HttpHelper.SetBadRequestSatus();
                return this.Content("email is required");
            }

            return this.Content("subscribed " + email);
        }

        public ActionResult Notify()
        {
            // The parameterless constructor sends to the programmers' recipients from the mail
            // settings.
            new NotifyProgrammers { Caption = "Core.Web example", Message = "<p>Hello from <b>/Notify</b></p>" }.Send();
            return this.Content("sent");
        }

        /// <summary>
        /// With the header sign-in, X-Roles must list admin or editor.
        /// </summary>
        [Roles("admin", "editor")]
        public ActionResult Admin()
        {
            // With X-User "Admin" and X-Roles "editor" this gives "hello admin, admin: True", as
            // CurrentRequestTests show for that principal.
            return this.Content("hello " + this.User.GetUserNameLower() + ", admin: " + this.User.IsAdmin());
        }

        public ActionResult Fail()
        {
            // The error filter logs this with the user's name and sets status 500 with "Request
            // failed" as the status description.
            throw new InvalidOperationException("the example fails on purpose");
        }
    }
}
