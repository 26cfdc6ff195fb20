/*
 * Hosts the view controls, sends the page's data-method calls to AccountController and builds the
 * menu links that switch views.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Navigation;

namespace NavigationIdentitySPA.Views.Shared
{
    public partial class Index : System.Web.UI.Page
    {
        protected void Control_CallingDataMethods(object sender, System.Web.UI.WebControls.CallingDataMethodsEventArgs e)
        {
            e.DataMethodsObject = new Controllers.AccountController();
        }

        /// <summary>
        /// The menu's link to a view of this page.
        /// </summary>
        protected string ViewLink(string view)
        {
            // Starting from empty data means the link supplies only view. For example,
            // ViewLink("About") gives view "About", which About's Select matches.
            NavigationData data = new NavigationData();
            data.Add("view", view);
            return StateController.GetRefreshLink(data);
        }
    }
}
