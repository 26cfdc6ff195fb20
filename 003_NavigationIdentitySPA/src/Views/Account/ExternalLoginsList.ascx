<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ExternalLoginsList.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.ExternalLoginsList" %>
<asp:ListView runat="server" ItemType="Microsoft.Owin.Security.AuthenticationDescription"
    SelectMethod="GetExternalLogins" OnCallingDataMethods="Control_CallingDataMethods">
    <LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
    <ItemTemplate>
        <asp:Button runat="server" Text='<%# Eval("Caption") %>' CommandArgument='<%# Eval("AuthenticationType") %>'
            OnLoad="LoginButton_Load" OnCommand="LoginButton_Command" />
    </ItemTemplate>
</asp:ListView>
