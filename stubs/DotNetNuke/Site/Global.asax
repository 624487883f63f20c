<%@ Application Language="C#" Inherits="DotNetNuke.HostSite.HostApplication" %>
