/*
 * Checks helpers that act on the current request: the 400 setter, the NLog web-error extensions
 * and the principal helpers. The status and logging helpers take no context, so each test runs
 * inside AspNetHost, which sets HttpContext.Current.
 */
namespace Core.Web.Tests
{
    using System;
    using System.Security.Principal;
    using Core.Web.Helpers;
    using Core.Web.Security.Principal;
    using NLog;
    using NLog.Config;
    using NLog.Targets;
    using Xunit;

    public class CurrentRequestTests
    {
        [Fact]
        public void SetBadRequestSatusSets400()
        {
            AspNetHost.Run(http =>
            {
                HttpHelper.SetBadRequestSatus();
                Assert.Equal(400, http.Response.StatusCode);
            });
        }

        [Fact]
        public void WebErrorLogsMessageUserAndExceptionAndSets500()
        {
            AspNetHost.Run(http =>
            {
                // Gives the log lines a user name to append.
                http.User = new GenericPrincipal(new GenericIdentity("bob"), new string[0]);
                var target = new MemoryTarget { Layout = "${message}" };
                // Logs only the message at Error level and above, so each entry is the helper's
                // text.
                SimpleConfigurator.ConfigureForTargetLogging(target, LogLevel.Error);
                Logger logger = LogManager.GetLogger("web");
                logger.WebError("сбой");
                logger.WebErrorWithStatusCode("отказ", new InvalidOperationException("boom"));
                // Both entries add the user's name, and WithStatusCode also adds the exception's
                // ToString.
                Assert.Equal(new[] { "сбой для пользователя bob", "отказ для пользователя bob: System.InvalidOperationException: boom" }, target.Logs);
                Assert.Equal(500, http.Response.StatusCode);
                // The message also becomes the status description.
                Assert.Equal("отказ", http.Response.StatusDescription);
            });
        }

        [Fact]
        public void PrincipalHelpersReadRolesAndTheCurrentUser()
        {
            AspNetHost.Run(http =>
            {
                http.User = new GenericPrincipal(new GenericIdentity("Admin"), new[] { "editor" });
                Assert.True(http.User.IsInRoles("reader", "editor"));
                Assert.False(http.User.IsInRoles("reader"));
                // The name "Admin" comes back lowercased.
                Assert.Equal("admin", http.User.GetUserNameLower());
#pragma warning disable 618
                Assert.True(http.User.IsAdmin());
#pragma warning restore 618
            });
        }
    }
}
