namespace NavigationIdentitySPA.Models
{
    /// <summary>
    /// The fields of the Login view's form.
    /// </summary>
    public class LoginViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
    }

    /// <summary>
    /// The fields of the Register view's form.
    /// </summary>
    public class RegisterViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }

    /// <summary>
    /// The fields of the ChangePassword and SetPassword forms; SetPassword has no old password.
    /// </summary>
    public class ManageUserViewModel
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }

    /// <summary>
    /// The user name asked for when an external login has no user yet.
    /// </summary>
    public class ExternalLoginConfirmationViewModel
    {
        public string UserName { get; set; }
    }
}
