<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Manage.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.Manage" %>
<%@ Register Src="~/Views/Account/ChangePassword.ascx" TagPrefix="view" TagName="ChangePassword" %>
<%@ Register Src="~/Views/Account/SetPassword.ascx" TagPrefix="view" TagName="SetPassword" %>
<%@ Register Src="~/Views/Account/RemoveAccountList.ascx" TagPrefix="view" TagName="RemoveAccountList" %>
<%@ Register Src="~/Views/Account/ExternalLoginsList.ascx" TagPrefix="view" TagName="ExternalLoginsList" %>
<asp:FormView runat="server" ItemType="Microsoft.AspNet.Identity.EntityFramework.IdentityUser"
    SelectMethod="GetManage" OnCallingDataMethods="Control_CallingDataMethods">
    <ItemTemplate>
        <h2>Manage account</h2>
        <p>You're logged in as <%# Eval("UserName") %>.</p>
        <view:ChangePassword runat="server" />
        <view:SetPassword runat="server" />
        <view:RemoveAccountList runat="server" />
        <view:ExternalLoginsList runat="server" />
    </ItemTemplate>
</asp:FormView>
