/*
 * Select yields a placeholder object only when the view navigation data is "About", and null
 * otherwise.
 */
using Navigation;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NavigationIdentitySPA.Views.Home
{
    public partial class About : System.Web.UI.UserControl
    {
        public object Select([NavigationData] string view)
        {
            return view == "About" ? new object() : null;
        }
    }
}
