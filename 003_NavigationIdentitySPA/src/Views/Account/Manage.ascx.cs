/*
 * Code-behind whose CallingDataMethods handler gives the control's data methods a new
 * AccountController to run on.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NavigationIdentitySPA.Views.Account
{
    public partial class Manage : System.Web.UI.UserControl
    {
        protected void Control_CallingDataMethods(object sender, CallingDataMethodsEventArgs e)
        {
            e.DataMethodsObject = new Controllers.AccountController();
        }
    }
}
