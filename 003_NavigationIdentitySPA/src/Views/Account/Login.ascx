<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Login.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.Login" %>
<%@ Register Src="~/Views/Account/ExternalLoginsList.ascx" TagPrefix="view" TagName="ExternalLoginsList" %>
<asp:FormView runat="server" ItemType="NavigationIdentitySPA.Models.LoginViewModel" DefaultMode="Edit"
    SelectMethod="GetLogin" UpdateMethod="Login" OnCallingDataMethods="Control_CallingDataMethods">
    <EditItemTemplate>
        <h2>Log in</h2>
        <asp:ValidationSummary runat="server" ShowModelStateErrors="true" />
        <p>User name <asp:TextBox ID="UserName" runat="server" Text='<%# Bind("UserName") %>' /></p>
        <p>Password <asp:TextBox ID="Password" runat="server" TextMode="Password" Text='<%# Bind("Password") %>' /></p>
        <p><asp:CheckBox ID="RememberMe" runat="server" Text="Remember me" Checked='<%# Bind("RememberMe") %>' /></p>
        <asp:Button runat="server" CommandName="Update" Text="Log in" />
        <view:ExternalLoginsList runat="server" />
    </EditItemTemplate>
</asp:FormView>
