<%@ Application Inherits="DRASANEX.Website.MvcApplication" Language="C#" %>
