<%@ Application Codebehind="Global.asax.cs" Inherits="NavigationIdentitySPA.Global" Language="C#" %>
