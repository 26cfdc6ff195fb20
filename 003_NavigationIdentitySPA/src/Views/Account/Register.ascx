<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Register.ascx.cs" Inherits="NavigationIdentitySPA.Views.Account.Register" %>
