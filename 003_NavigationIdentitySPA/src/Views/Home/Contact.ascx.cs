/*
 * Select yields a placeholder object only when the view navigation data is "Contact", and null
 * otherwise.
 */
using Navigation;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace NavigationIdentitySPA.Views.Home
{
    public partial class Contact : System.Web.UI.UserControl
    {
        public object Select([NavigationData] string view)
        {
            return view == "Contact" ? new object() : null;
        }
    }
}
