<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SetPassword.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.SetPassword" %>
<asp:FormView runat="server" ItemType="NavigationIdentitySPA.Models.ManageUserViewModel" DefaultMode="Edit"
    SelectMethod="GetSetPassword" UpdateMethod="SetPassword" OnCallingDataMethods="Control_CallingDataMethods">
    <EditItemTemplate>
        <h3>Set a password</h3>
        <asp:ValidationSummary runat="server" ShowModelStateErrors="true" />
        <p>New password <asp:TextBox ID="NewPassword" runat="server" TextMode="Password" Text='<%# Bind("NewPassword") %>' /></p>
        <p>Confirm new password <asp:TextBox ID="ConfirmPassword" runat="server" TextMode="Password" Text='<%# Bind("ConfirmPassword") %>' /></p>
        <asp:Button runat="server" CommandName="Update" Text="Set password" />
    </EditItemTemplate>
</asp:FormView>
