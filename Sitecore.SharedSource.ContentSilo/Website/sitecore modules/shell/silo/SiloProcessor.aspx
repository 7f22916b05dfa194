<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.SharedSource.ContentSilo.Forms.SiloProcessor" %>
<%-- Moves the silo items below a start item into the hashed folders of their silo host. --%>
<!DOCTYPE html>
<html>
<head><title>Silo Processor</title></head>
<body>
  <form id="form1" runat="server">
    <p>Start path: <asp:TextBox ID="StartPath" runat="server" /></p>
    <p>Database: <asp:TextBox ID="DatabaseName" runat="server" Text="master" /></p>
    <p><asp:Button ID="RunButton" runat="server" Text="Run" OnClick="RunButton_Click" /></p>
  </form>
</body>
</html>
