<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ExternalLoginCallback.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.ExternalLoginCallback" %>
<asp:FormView runat="server" ItemType="NavigationIdentitySPA.Models.ExternalLoginConfirmationViewModel" DefaultMode="Edit"
    SelectMethod="GetExternalLogin" UpdateMethod="ExternalLoginConfirmation" OnCallingDataMethods="Control_CallingDataMethods">
    <EditItemTemplate>
        <h2>Register</h2>
        <p>Choose a user name for this site.</p>
        <asp:ValidationSummary runat="server" ShowModelStateErrors="true" />
        <p>User name <asp:TextBox ID="UserName" runat="server" Text='<%# Bind("UserName") %>' /></p>
        <asp:Button runat="server" CommandName="Update" Text="Register" />
    </EditItemTemplate>
</asp:FormView>
