<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Home.ascx.cs" Inherits="NavigationIdentitySPA.Views.Home.Home" %>
<asp:FormView runat="server" SelectMethod="Select">
    <ItemTemplate>
        <h2>Home</h2>
        <p>A single page site whose views are navigated with navigation data.</p>
    </ItemTemplate>
</asp:FormView>
