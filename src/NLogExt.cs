namespace Core.Web
{
    using System;
    using System.Security.Cryptography;
    using System.Web;

    using NLog;

    using SystemExt;

    /// <summary>
    /// Logging helpers that tag each error with the current user's name.
    /// </summary>
    public static class NLogExt
    {
        /// <summary>
        /// Логгирует ошибку и устанавливает 500 код ответа
        /// </summary>
        public static void WebErrorWithStatusCode(this Logger logger, string message)
        {
            logger.WebError(message);
            // HttpContext.Current is null outside a request thread, so these methods throw there.
            var response = HttpContext.Current.Response;
            response.StatusCode = 500;
            // StatusDescription travels in the HTTP status line, so the message becomes visible to
            // the client; it takes at most 512 characters.
            response.StatusDescription = message.Length > 512 ? message.Substring(0, 512) : message;
        }

        /// <summary>
        /// Логгирует ошибку и устанавливает 500 код ответа
        /// </summary>
        public static void WebErrorWithStatusCode(this Logger logger, string message, Exception exception)
        {
            logger.WebError(message, exception);
            var response = HttpContext.Current.Response;
            response.StatusCode = 500;
            response.StatusDescription = message.Length > 512 ? message.Substring(0, 512) : message;
        }

        /// <summary>
        /// Логгирует ошибку с текущим смс {0} для пользователя {2} и переданным исключением {1}
        /// </summary>
        public static void WebError(this Logger logger, string message, Exception exception)
        {
            // The placeholders are out of order on purpose: {2} is the user name and {1} is the
            // exception, so the message reads "message for user X: exception".
            logger.Error("{0} для пользователя {2}: {1}",
                message,
                exception, 
                HttpContext.Current.User.Identity.Name);
        }

        /// <summary>
        /// Логгирует ошибку с текущим смс {0} для пользователя {1}
        /// </summary>
        public static void WebError(this Logger logger, string message)
        {
            logger.Error("{0} для пользователя {1}",
                message,
                HttpContext.Current.User.Identity.Name);
        }
    }
}
