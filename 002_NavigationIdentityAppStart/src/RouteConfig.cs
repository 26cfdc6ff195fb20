/*
 * Maps URLs onto the single page Index.aspx, passing the view to show as the "view" route value.
 */
using System.Web;
using System.Web.Routing;

namespace NavigationIdentity.App_Start
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Serves the cookie middleware's login path through the same page, with the view
            // preset to Login.
            routes.MapPageRoute("login", "Authentication/Login", "~/Views/Shared/Index.aspx", false,
                new RouteValueDictionary { { "view", "Login" } });
            // The single page's own address; "/" opens the Home view.
            routes.MapPageRoute("view", "{view}", "~/Views/Shared/Index.aspx", false,
                new RouteValueDictionary { { "view", "Home" } });
        }
    }
}
