<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.ChangePassword" %>
