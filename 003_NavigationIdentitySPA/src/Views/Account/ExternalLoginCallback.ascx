<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ExternalLoginCallback.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.ExternalLoginCallback" %>
