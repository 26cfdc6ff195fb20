using System.Web;
using System.Web.Routing;

namespace NavigationIdentity.App_Start
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Friendly address the cookie middleware's LoginPath points at; both strings must
            // change together.
            routes.MapPageRoute("login", "Authentication/Login", "~/Views/Account/Login.aspx");
        }
    }
}
