// Stands in for sign-in: the example has no accounts, so the user and roles come from the request headers
// X-User and X-Roles (comma-separated); without X-User the user is anonymous.
namespace Core.Web.Example
{
    using System.Security.Principal;

    public partial class MvcApplication
    {
        protected void Application_AuthenticateRequest()
        {
            string roles = this.Request.Headers["X-Roles"] ?? "";
            this.Context.User = new GenericPrincipal(new GenericIdentity(this.Request.Headers["X-User"] ?? ""), roles.Split(','));
        }
    }
}
