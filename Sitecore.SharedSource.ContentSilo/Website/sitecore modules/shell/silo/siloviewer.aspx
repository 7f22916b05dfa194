<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.SharedSource.ContentSilo.Forms.SiloViewer" %>
<%@ Register TagPrefix="ComponentArt" Namespace="ComponentArt.Web.UI" Assembly="ComponentArt.Web.UI" %>
<%-- The silo viewer tab (silo:OpenViewer, ?id&la&db): the items that the user updated last, and a search of the
     items below the tab's item by text, by updated and created dates and by the users who updated or created them. --%>
<!DOCTYPE html>
<html>
<head><title>Silo Viewer</title></head>
<body>
  <form id="mainform" runat="server">
    <h3>Last updated by you</h3>
    <asp:Label ID="LastUpdated" runat="server" />
    <h3>Search</h3>
    <p>Text: <asp:TextBox ID="FullTextQueryTextBox" runat="server" /></p>
    <p><asp:CheckBox ID="UpdatedFilterCheckbox" runat="server" Text="Updated" /> from <ComponentArt:Calendar ID="UpdatedPickerFrom" runat="server" />
      to <ComponentArt:Calendar ID="UpdatedPickerTo" runat="server" /></p>
    <p><asp:CheckBox ID="CreatedFilterCheckbox" runat="server" Text="Created" /> from <ComponentArt:Calendar ID="CreatedPickerFrom" runat="server" />
      to <ComponentArt:Calendar ID="CreatedPickerTo" runat="server" /></p>
    <p>Updated by: <asp:TextBox ID="updatedUser" runat="server" /> Created by: <asp:TextBox ID="createdUser" runat="server" /></p>
    <p><asp:Button ID="RunButton" runat="server" Text="Search" OnClick="RunButton_Click" /></p>
    <asp:Label ID="ResultLabel" runat="server" />
  </form>
</body>
</html>
