<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Contact.ascx.cs" Inherits="NavigationIdentitySPA.Views.Home.Contact" %>
<asp:FormView runat="server" SelectMethod="Select">
    <ItemTemplate>
        <h2>Contact</h2>
        <p>Write to the site's team for help with your account.</p>
    </ItemTemplate>
</asp:FormView>
