<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SetPassword.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.SetPassword" %>
