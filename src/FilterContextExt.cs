namespace Core.Web
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Web.Mvc;
    using System.Web.Routing;

    /// <summary>
    /// Extension helpers that let MVC filters short-circuit a request by assigning a Result, either
    /// a redirect or a failure JSON object.
    /// </summary>
    public static class FilterContextExt
    {
        /// <summary>
        /// Redirect to action m controller specfify params
        /// </summary>
        /// <param name="filterContext">AuthorizationContext</param>
        /// <param name="controller">Controller get from filterContext.Controller.ControllerContext.RouteData.Values["controller"]</param>
        /// <param name="action">Action Get from filterContext.Controller.ControllerContext.RouteData.Values["action"]</param>
        public static void RedirectTo(this AuthorizationContext filterContext, string controller, string action)
        {
            // Assigning Result in an authorization filter stops the action from running; MVC
            // executes this redirect instead.
            filterContext.Result = new RedirectToRouteResult(CreateRouteValues(controller, action));
        }

        /// <summary>
        /// Redirect to action m controller specfify params
        /// </summary>
        /// <param name="filterContext">ExceptionContext</param>
        /// <param name="controller">Controller get from filterContext.Controller.ControllerContext.RouteData.Values["controller"]</param>
        /// <param name="action">Action Get from filterContext.Controller.ControllerContext.RouteData.Values["action"]</param>
        public static void RedirectTo(this ExceptionContext filterContext, string controller, string action)
        {
            // Setting Result alone does not stop the exception from propagating; the filter must
            // also mark the exception handled for this redirect to be used.
            filterContext.Result = new RedirectToRouteResult(CreateRouteValues(controller, action));
        }

        /// <summary>
        /// Controller get from filterContext.Controller.ControllerContext.RouteData.Values["controller"]
        /// Action Get from filterContext.Controller.ControllerContext.RouteData.Values["action"]
        /// </summary>
        private static RouteValueDictionary CreateRouteValues(string controller, string action)
        {
            // Route value keys are matched case-insensitively by RouteValueDictionary, so
            // "Controller" and "Action" bind to the standard route tokens.
            return
                new RouteValueDictionary
                    {
                        { "Controller", controller },
                        { "Action", action }
                    };
        }

        /// <summary>
        /// Failure response for AJAX callers: status 500 plus a body of {"Success":false}.
        /// </summary>
        public static void SendNotSuccessJson(this ExceptionContext exceptionContext)
        {
            exceptionContext.HttpContext.Response.StatusCode = 500;
            // The status code is set before the result is assigned, so a client sees both the 500
            // status and the JSON body.
            exceptionContext.Result = CreateNotSuccessJson();
        }

        /// <summary>
        /// Unlike the exception overload, this leaves the status code unchanged, so the client gets
        /// {"Success":false} with whatever status was already set.
        /// </summary>
        public static void SendNotSuccessJson(this AuthorizationContext filterContext)
        {
            filterContext.Result = CreateNotSuccessJson();
        }
        
        private static JsonResult CreateNotSuccessJson()
        {
            // AllowGet is required because JsonResult otherwise refuses to answer GET requests,
            // and filters can run on GET actions.
            return new JsonResult
                       {
                           Data = new { Success = false },
                           JsonRequestBehavior = JsonRequestBehavior.AllowGet,
                       };
        }
    }
}
