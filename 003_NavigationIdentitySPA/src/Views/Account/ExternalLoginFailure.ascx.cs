/*
 * Select returns a placeholder object only when the view navigation data equals "Failure", and
 * null otherwise, so bound content shows on that view alone.
 */
using Navigation;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NavigationIdentitySPA.Views.Account
{
    public partial class ExternalLoginFailure : System.Web.UI.UserControl
    {
        public object Select([NavigationData] string view)
        {
            return view == "Failure" ? new object() : null;
        }
    }
}
