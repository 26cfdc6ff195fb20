<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Index.aspx.cs" Inherits="NavigationIdentitySPA.Views.Shared.Index" %>
<%@ Register Src="~/Views/Home/Home.ascx" TagPrefix="view" TagName="Home" %>
<%@ Register Src="~/Views/Home/Contact.ascx" TagPrefix="view" TagName="Contact" %>
<%@ Register Src="~/Views/Home/About.ascx" TagPrefix="view" TagName="About" %>
<%@ Register Src="~/Views/Account/Login.ascx" TagPrefix="view" TagName="Login" %>
<%@ Register Src="~/Views/Account/Register.ascx" TagPrefix="view" TagName="Register" %>
<%@ Register Src="~/Views/Account/ExternalLoginCallback.ascx" TagPrefix="view" TagName="Callback" %>
<%@ Register Src="~/Views/Account/ExternalLoginFailure.ascx" TagPrefix="view" TagName="Failure" %>
<%@ Register Src="~/Views/Account/Manage.ascx" TagPrefix="view" TagName="Manage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Navigation Identity</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager runat="server" />
        <asp:FormView runat="server" ItemType="System.Security.Principal.IIdentity"
            SelectMethod="GetUser" DeleteMethod="LogOff" OnCallingDataMethods="Control_CallingDataMethods">
            <ItemTemplate>
                Hello, <%# Eval("Name") %>! <asp:LinkButton runat="server" CommandName="Delete" Text="Log off" />
            </ItemTemplate>
        </asp:FormView>
        <ul>
            <li><a href="<%= ViewLink("Home") %>">Home</a></li>
            <li><a href="<%= ViewLink("About") %>">About</a></li>
            <li><a href="<%= ViewLink("Contact") %>">Contact</a></li>
            <li><a href="<%= ViewLink("Login") %>">Log in</a></li>
            <li><a href="<%= ViewLink("Register") %>">Register</a></li>
            <li><a href="<%= ViewLink("Manage") %>">Manage</a></li>
        </ul>
        <asp:UpdatePanel runat="server">
            <ContentTemplate>
                <view:Home ID="Home" runat="server" />
                <view:Contact ID="Contact" runat="server" />
                <view:About ID="About" runat="server" />
                <view:Login ID="Login" runat="server" />
                <view:Register ID="Register" runat="server" />
                <view:Callback ID="Callback" runat="server" />
                <view:Failure ID="Failure" runat="server" />
                <view:Manage ID="Manage" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
