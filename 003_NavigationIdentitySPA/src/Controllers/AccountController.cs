namespace NavigationIdentitySPA.Controllers
{
    /// <summary>
    /// The data methods of the account views.
    /// </summary>
    public class AccountController
    {
    }
}
