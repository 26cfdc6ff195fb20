/*
 * Carries a login provider name and a provider key as two settable strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace NavigationIdentitySPA.Models
{
    public class LoginInfoViewModel
    {
        public string LoginProvider { get; set; }
        public string ProviderKey { get; set; }
    }
}
