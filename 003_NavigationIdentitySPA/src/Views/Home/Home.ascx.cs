/*
 * Select yields a placeholder object only when the view navigation data is "Home", and null
 * otherwise.
 */
using Navigation;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NavigationIdentitySPA.Views.Home
{
    public partial class Home : System.Web.UI.UserControl
    {
        public object Select([NavigationData] string view)
        {
            return view == "Home" ? new object() : null;
        }
    }
}
