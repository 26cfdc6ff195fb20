<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ExternalLoginFailure.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.ExternalLoginFailure" %>
<asp:FormView runat="server" SelectMethod="Select">
    <ItemTemplate>
        <h2>Login failure</h2>
        <p>Unsuccessful login with the external service.</p>
    </ItemTemplate>
</asp:FormView>
