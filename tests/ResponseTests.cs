/*
 * Checks extension methods on MVC filter contexts, responses and requests, with HttpContextWrapper
 * over a bare TestRequest and no hosted application. Http builds a context from the given header
 * lines, which the request checks read.
 */
namespace Core.Web.Tests
{
    using System.Net;
    using System.Web;
    using System.Web.Mvc;
    using Newtonsoft.Json;
    using Xunit;

    public class ResponseTests
    {
        private static HttpContextBase Http(params string[] headers)
        {
            return new HttpContextWrapper(TestRequest.Context("", headers));
        }

        [Fact]
        public void RedirectToSetsTheRouteOnBothContexts()
        {
            // Contexts without an HttpContext are enough here, because RedirectTo only sets
            // Result.
            var authorization = new AuthorizationContext();
            authorization.RedirectTo("Account", "Login");
            var exception = new ExceptionContext();
            exception.RedirectTo("Home", "Error");
            Assert.Equal("Account", ((RedirectToRouteResult)authorization.Result).RouteValues["controller"]);
            Assert.Equal("Login", ((RedirectToRouteResult)authorization.Result).RouteValues["action"]);
            Assert.Equal("Error", ((RedirectToRouteResult)exception.Result).RouteValues["action"]);
        }

        [Fact]
        public void SendNotSuccessJsonSets500OnlyForExceptions()
        {
            var exception = new ExceptionContext { HttpContext = Http() };
            exception.SendNotSuccessJson();
            // An exception context gets status 500.
            Assert.Equal(500, exception.HttpContext.Response.StatusCode);
            var authorization = new AuthorizationContext { HttpContext = Http() };
            authorization.HttpContext.Response.StatusCode = 401;
            // An authorization context keeps the status it already had, here 401.
            authorization.SendNotSuccessJson();
            Assert.Equal(401, authorization.HttpContext.Response.StatusCode);
            foreach (var result in new[] { (JsonResult)exception.Result, (JsonResult)authorization.Result })
            {
                // Both results serialize to the same body and allow GET, so an AJAX GET can read
                // them.
                Assert.Equal("{\"Success\":false}", JsonConvert.SerializeObject(result.Data));
                Assert.Equal(JsonRequestBehavior.AllowGet, result.JsonRequestBehavior);
            }
        }

        [Fact]
        public void ResponseHelpersPrepareDownloadsReadRequestsAndWrapJson()
        {
            HttpResponseBase response = Http().Response;
            response.InitByLoad("report.csv", "text/csv");
            // The file name goes out both plain and in UTF-8 form.
            Assert.Equal("attachment;filename=\"report.csv\";filename*=UTF-8''report.csv", response.Headers["content-disposition"]);
            Assert.Equal("text/csv", response.ContentType);
            Assert.Equal("utf-8", response.Charset);
            Assert.False(response.Buffer);
            Assert.True(Http("X-Requested-With: XMLHttpRequest").IsAjax());
            Assert.True(Http("Accept: text/css,*/*").IsRequestForCss());
            // With the default status, success is true and the object sits under "value".
            Assert.Equal("{\"success\":true,\"value\":{\"id\":7}}", response.CreateJson(new { id = 7 }));
            Assert.Equal(200, response.StatusCode);
        }

        [Fact]
        public void RequestChecksNeedTheirHeaderFirst()
        {
            // The header must be exactly XMLHttpRequest, and Accept must begin with text/css.
            Assert.False(Http("X-Requested-With: fetch").IsAjax());
            Assert.False(Http().IsRequestForCss());
            Assert.False(Http("Accept: text/html,text/css").IsRequestForCss());
        }

        [Fact]
        public void CreateJsonSucceedsOnlyFor200()
        {
            HttpResponseBase response = Http().Response;
            // Any status other than 200 gives success false, and the status is set on the
            // response.
            Assert.Equal("{\"success\":false,\"value\":1}", response.CreateJson(1, HttpStatusCode.Created));
            Assert.Equal(201, response.StatusCode);
        }
    }
}
