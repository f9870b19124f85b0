<%@ Application Inherits="Telnenia.Norrevan.Api.Global" Language="C#" %>
