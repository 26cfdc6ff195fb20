using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace NavigationIdentitySPA.Views.Shared
{
    public partial class Index : System.Web.UI.Page
    {
        /// <summary>
        /// Page-level data-bound controls also run their methods on a new AccountController.
        /// </summary>
        protected void Control_CallingDataMethods(object sender, System.Web.UI.WebControls.CallingDataMethodsEventArgs e)
        {
            e.DataMethodsObject = new Controllers.AccountController();
        }
    }
}
