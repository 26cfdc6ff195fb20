<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Login.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.Login" %>
