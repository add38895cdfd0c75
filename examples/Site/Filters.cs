namespace Core.Web.Example
{
    using System.Web.Mvc;
    using Core.Web.Security.Principal;
    using NLog;

    /// <summary>
    /// Lets in users with one of the roles; others get {"Success":false} for AJAX or CSS requests, else the start page.
    /// </summary>
    public class RolesAttribute : FilterAttribute, IAuthorizationFilter
    {
        private readonly string[] roles;

        public RolesAttribute(params string[] roles)
        {
            this.roles = roles;
        }

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            if (filterContext.HttpContext.User.IsInRoles(this.roles))
            {
                return;
            }

            if (filterContext.HttpContext.IsAjax() || filterContext.HttpContext.IsRequestForCss())
            {
                filterContext.SendNotSuccessJson();
            }
            else
            {
                filterContext.RedirectTo("Home", "Index");
            }
        }
    }

    /// <summary>
    /// Logs a failed action with the user's name and answers with status 500 as the role filter answers.
    /// </summary>
    public class LogErrorsAttribute : FilterAttribute, IExceptionFilter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void OnException(ExceptionContext filterContext)
        {
            Logger.WebErrorWithStatusCode("Request failed", filterContext.Exception);
            if (filterContext.HttpContext.IsAjax() || filterContext.HttpContext.IsRequestForCss())
            {
                filterContext.SendNotSuccessJson();
            }
            else
            {
                filterContext.RedirectTo("Home", "Index");
            }

            filterContext.ExceptionHandled = true;
        }
    }
}
