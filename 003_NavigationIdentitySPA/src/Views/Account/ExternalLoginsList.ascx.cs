/*
 * Sends data-method calls to a new AccountController. Each provider button's click passes its
 * CommandArgument, as the provider name, to ExternalLogin.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NavigationIdentitySPA.Views.Account
{
    public partial class ExternalLoginsList : System.Web.UI.UserControl
    {
        protected void Control_CallingDataMethods(object sender, CallingDataMethodsEventArgs e)
        {
            e.DataMethodsObject = new Controllers.AccountController();
        }

        protected void LoginButton_Load(object sender, EventArgs e)
        {
            // Registering each button as a postback control makes its click a full postback rather
            // than a partial-page update through the ScriptManager.
            ScriptManager.GetCurrent(this.Page).RegisterPostBackControl((Button)sender);
        }

        /// <summary>
        /// A provider button's click challenges that provider.
        /// </summary>
        protected void LoginButton_Command(object sender, CommandEventArgs e)
        {
            new Controllers.AccountController().ExternalLogin((string)e.CommandArgument);
        }
    }
}
