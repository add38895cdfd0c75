namespace Core.Web.Security.Principal
{
    using System;
    using System.Security.Principal;
    using System.Web;

    public static class IPrincipalExt
    {
        /// <summary>
        /// Returns true at the first matching role; with no roles given it returns false.
        /// </summary>
        public static bool IsInRoles(this IPrincipal user, params string[] roles)
        {
            bool result = false;

            foreach (string role in roles)
            {
                if (user.IsInRole(role))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        [Obsolete("Что за провека по админу? Должна проверяться роль!")]
        public static bool IsAdmin(this IPrincipal user)
        {
            // The compared name is lower-cased, so "Admin" also matches.
            return GetUserName() == "admin";
        }

        /// <summary>
        /// Reads HttpContext.Current rather than a passed principal, so GetUserNameLower and
        /// IsAdmin ignore their user argument.
        /// </summary>
        public static string GetUserName()
        {
            return GetIdentity().Name.ToLower();
        }

        private static IIdentity GetIdentity()
        {
            return HttpContext.Current.User.Identity;
        }

        public static string GetUserNameLower(this IPrincipal user)
        {
            return GetUserName();
        }
    }
}
