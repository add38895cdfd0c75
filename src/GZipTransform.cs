/*
 * Bundle transform that compresses the bundle response with gzip or deflate, choosing by the
 * client's Accept-Encoding header and preferring gzip. It leaves the response untouched when
 * optimizations are off or a compressing filter is already installed. Otherwise it also sets a
 * seven-day max-age.
 */
namespace Core.Web
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO.Compression;
    using System.Net;
    using System.Web;
    using System.Web.Optimization;

    [SuppressMessage("ReSharper", "ConvertIfStatementToReturnStatement")]
    public class GZipTransform : IBundleTransform
    {
        private string _contentType;

        public GZipTransform(string contentType)
        {
            this._contentType = contentType;
        }

        public void Process(BundleContext context, BundleResponse response)
        {
            if (!context.EnableOptimizations)
            {
                return;
            }

            HttpContextBase httpContext = context.HttpContext;
            if (httpContext != null && httpContext.Request != null && httpContext.Response != null)
            {
                // The new filter wraps the existing one. This check keeps the output from being
                // compressed twice.
                if (httpContext.Response.Filter == null || (!(httpContext.Response.Filter is GZipStream) && !(httpContext.Response.Filter is DeflateStream)))
                {
                    httpContext.Response.Cache.SetMaxAge(TimeSpan.FromDays(7));
                    string acceptEncoding = httpContext.Request.Headers["Accept-Encoding"];
                    // The match is a case-insensitive substring search for the enum name "GZip",
                    // so a header of "gzip, deflate" picks gzip.
                    if (acceptEncoding != null && acceptEncoding.IndexOf(DecompressionMethods.GZip.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        httpContext.Response.Filter = new GZipStream(httpContext.Response.Filter, CompressionMode.Compress);
                        // The header value is the enum name in lower case, giving "gzip" or
                        // "deflate".
                        httpContext.Response.AddHeader("Content-Encoding", DecompressionMethods.GZip.ToString().ToLowerInvariant());
                    }
                    else if (acceptEncoding != null && acceptEncoding.IndexOf(DecompressionMethods.Deflate.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        httpContext.Response.Filter = new DeflateStream(httpContext.Response.Filter, CompressionMode.Compress);
                        httpContext.Response.AddHeader("Content-Encoding", DecompressionMethods.Deflate.ToString().ToLowerInvariant());
                    }

                    // This is added even when neither encoding matched, so a shared cache keeps a
                    // copy for each Accept-Encoding a client sends.
                    httpContext.Response.AppendHeader("Vary", "Accept-Encoding");
                }
            }
        }
    }
}
