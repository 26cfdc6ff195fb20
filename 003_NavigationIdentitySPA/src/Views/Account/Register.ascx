<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Register.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.Register" %>
<asp:FormView runat="server" ItemType="NavigationIdentitySPA.Models.RegisterViewModel" DefaultMode="Edit"
    SelectMethod="GetRegister" UpdateMethod="Register" OnCallingDataMethods="Control_CallingDataMethods">
    <EditItemTemplate>
        <h2>Register</h2>
        <asp:ValidationSummary runat="server" ShowModelStateErrors="true" />
        <p>User name <asp:TextBox ID="UserName" runat="server" Text='<%# Bind("UserName") %>' /></p>
        <p>Password <asp:TextBox ID="Password" runat="server" TextMode="Password" Text='<%# Bind("Password") %>' /></p>
        <p>Confirm password <asp:TextBox ID="ConfirmPassword" runat="server" TextMode="Password" Text='<%# Bind("ConfirmPassword") %>' /></p>
        <asp:Button runat="server" CommandName="Update" Text="Register" />
    </EditItemTemplate>
</asp:FormView>
