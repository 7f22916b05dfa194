<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.SharedSource.ContentSilo.Forms.UrlMapper" %>
<%-- Registers the composed URL of every silo item below a start item. --%>
<!DOCTYPE html>
<html>
<head><title>Silo URL Mapper</title></head>
<body>
  <form id="form1" runat="server">
    <p>Start path: <asp:TextBox ID="StartPath" runat="server" /></p>
    <p>Database: <asp:TextBox ID="DatabaseName" runat="server" Text="master" /></p>
    <p><asp:Button ID="RunButton" runat="server" Text="Run" OnClick="RunButton_Click" /></p>
  </form>
</body>
</html>
