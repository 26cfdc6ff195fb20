<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Manage.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.Manage" %>
