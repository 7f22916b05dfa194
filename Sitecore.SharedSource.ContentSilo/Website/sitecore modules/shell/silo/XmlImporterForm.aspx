<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.SharedSource.ContentSilo.Forms.XmlImporterForm" %>
<%-- Imports the <news> elements (title, author, date, text) of an XML file on the site as news items. --%>
<!DOCTYPE html>
<html>
<head><title>News XML Importer</title></head>
<body>
  <form id="form1" runat="server">
    <p>XML file (site path): <asp:TextBox ID="XMLFilePath" runat="server" /></p>
    <p>Database: <asp:TextBox ID="DatabaseName" runat="server" Text="master" /></p>
    <p><asp:Button ID="RunButton" runat="server" Text="Run" OnClick="RunButton_Click" /></p>
  </form>
</body>
</html>
