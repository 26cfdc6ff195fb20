<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="RemoveAccountList.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.RemoveAccountList" %>
<asp:ValidationSummary runat="server" ShowModelStateErrors="true" />
<asp:ListView runat="server" ItemType="NavigationIdentitySPA.Models.LoginInfoViewModel" DataKeyNames="LoginProvider,ProviderKey"
    SelectMethod="GetLogins" DeleteMethod="RemoveLogin" OnCallingDataMethods="Control_CallingDataMethods">
    <LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
    <ItemTemplate>
        <p><%# Eval("LoginProvider") %> <asp:Button runat="server" CommandName="Delete" Text="Remove" /></p>
    </ItemTemplate>
</asp:ListView>
