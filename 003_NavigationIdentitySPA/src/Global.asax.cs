/*
 * Registers the routes at startup. On an unhandled error whose innermost exception is a
 * SecurityException, it refreshes to the Login view with a ReturnUrl link built from the current
 * data.
 */
using System;
using System.Security;
using System.Web;
using System.Web.Security;
using System.Web.Routing;
using System.Web.SessionState;
using Navigation;
using NavigationIdentity.App_Start;

namespace NavigationIdentitySPA
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            // The loop walks to the innermost exception, because ASP.NET can wrap a page's
            // SecurityException in an outer exception.
            Exception exception = Context.Server.GetLastError();
            while (exception.InnerException != null) exception = exception.InnerException;
            if (exception is SecurityException)
            {
                NavigationData state = new NavigationData();
                state.Add("view", "Login");
                state.Add("ReturnUrl", StateController.GetRefreshLink(new NavigationData(true)));
                StateController.Refresh(state);
            }
        }
    }
}
