/*
 * Sets the current HTTP response status to 400 Bad Request.
 */
namespace Core.Web.Helpers
{
    using System.Web.Routing;

    using Newtonsoft.Json;

    public static class HttpHelper
    {
        public static void SetBadRequestSatus()
        {
            System.Web.HttpContext.Current.Response.StatusCode = 400;
        }
    }
}
