<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="RemoveAccountList.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.RemoveAccountList" %>
