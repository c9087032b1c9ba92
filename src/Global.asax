<%@ Application Codebehind="Global.asax.cs" Inherits="MasterWebApp.MvcApplication" Language="C#" %>
