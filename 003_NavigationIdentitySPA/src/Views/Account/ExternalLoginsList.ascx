<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ExternalLoginsList.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.ExternalLoginsList" %>
