namespace Core.Web
{
    using System;
    using System.Net;
    using System.Security.Authentication;
    using System.Web;

    using Newtonsoft.Json;

    /// <summary>
    /// Response and request helpers for downloads, request-type checks and JSON envelopes.
    /// </summary>
    public static class HttpResponseExt
    {
        public static void InitByLoad(this HttpResponseBase Response, string fileName, string contentType)
        {
            Response.Clear();
            // Buffering is turned off so file content streams to the client as it is written.
            Response.Buffer = false;
            Response.Charset = "utf-8";
            // The file name is quoted, and also given percent-encoded as UTF-8 for names with
            // spaces, semicolons or non-ASCII letters.
            Response.AddHeader("content-disposition", string.Format("attachment;filename=\"{0}\";filename*=UTF-8''{1}", fileName, Uri.EscapeDataString(fileName)));
            Response.ContentType = contentType;
        }

        public static bool IsAjax(this HttpContextBase httpContext)
        {
            // Only the header value that jQuery-style clients send is recognised; fetch calls
            // without this header count as non-AJAX.
            return httpContext.Request.Headers["X-Requested-With"] == "XMLHttpRequest";
        }

        /// <summary>
        /// Request header Accept === "text/css"
        /// </summary>
        public static bool IsRequestForCss(this HttpContextBase httpContext)
        {
            string[] acceptTypes = httpContext.Request.AcceptTypes;
            return acceptTypes != null && acceptTypes[0] == "text/css";
        }

        /// <summary>
        /// Наиболее часто используемый преобразователь для запросов големов.
        /// Пример: 
        /// return response.CreateJson(new { someValue }, responseCode);
        /// return response.CreateJson(someValue, responseCode);
        /// </summary>
        ///<param name="response">HttpContext.Current.Response</param>
        ///<param name="value">обьект для передачи: new { someValue } или просто someValue</param>
        ///<param name="responseCode">http status code</param>
        public static string CreateJson(this HttpResponseBase response, object value, HttpStatusCode responseCode = HttpStatusCode.OK)
        {
            response.StatusCode = (int)responseCode;
            // success is true only for 200; every other code, including 201 and 204, yields
            // success = false.
            return JsonConvert.SerializeObject(new { success = responseCode == HttpStatusCode.OK, value = value });
        }
    }
}
