<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="About.ascx.cs" Inherits="NavigationIdentitySPA.Views.Home.About" %>
<asp:FormView runat="server" SelectMethod="Select">
    <ItemTemplate>
        <h2>About</h2>
        <p>Accounts are kept with ASP.NET Identity; sign in is by cookie or an external login.</p>
    </ItemTemplate>
</asp:FormView>
