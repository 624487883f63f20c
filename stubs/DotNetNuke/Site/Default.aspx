<%@ Page Language="C#" AutoEventWireup="false" Inherits="DotNetNuke.HostSite.DefaultPage" %>
<%-- Stand-in of DotNetNuke's tab page: the host page builds the tabs and the module in code. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>AlreRio modules</title>
    <link rel="stylesheet" type="text/css" href="host.css" />
</head>
<body>
    <form id="Form" runat="server">
    </form>
</body>
</html>
