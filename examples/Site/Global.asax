<%@ Application Language="C#" Inherits="Core.Web.Example.MvcApplication" %>
