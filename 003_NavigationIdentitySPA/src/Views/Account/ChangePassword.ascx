<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.ChangePassword" %>
<asp:FormView runat="server" ItemType="NavigationIdentitySPA.Models.ManageUserViewModel" DefaultMode="Edit"
    SelectMethod="GetChangePassword" UpdateMethod="ChangePassword" OnCallingDataMethods="Control_CallingDataMethods">
    <EditItemTemplate>
        <h3>Change password</h3>
        <asp:ValidationSummary runat="server" ShowModelStateErrors="true" />
        <p>Current password <asp:TextBox ID="OldPassword" runat="server" TextMode="Password" Text='<%# Bind("OldPassword") %>' /></p>
        <p>New password <asp:TextBox ID="NewPassword" runat="server" TextMode="Password" Text='<%# Bind("NewPassword") %>' /></p>
        <p>Confirm new password <asp:TextBox ID="ConfirmPassword" runat="server" TextMode="Password" Text='<%# Bind("ConfirmPassword") %>' /></p>
        <asp:Button runat="server" CommandName="Update" Text="Change password" />
    </EditItemTemplate>
</asp:FormView>
