<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Video.Brightcove.Website.BrightcoveSearchTab" %>
<%-- The content editor's search tab (brightcove:SearchTab, ?id&la&vs&db): the items of the index that Sitecore.Video.Brightcove's setting
     Brightcove.Search.Index.Name names below the tab's item, by text and two field pairs, as links to the content editor. --%>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Search Tab</title></head>
<body>
  <form id="form1" runat="server">
    <p>Text: <asp:TextBox ID="txtQuery" runat="server" /></p>
    <p>Field: <asp:TextBox ID="txtFieldName1" runat="server" /> Value: <asp:TextBox ID="txtFieldValue1" runat="server" /></p>
    <p>Field: <asp:TextBox ID="txtFieldName2" runat="server" /> Value: <asp:TextBox ID="txtFieldValue2" runat="server" /></p>
    <p><asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></p>
    <p><asp:Literal ID="ltlResultCount" runat="server" /></p>
    <ul>
      <asp:Repeater ID="rptResult" runat="server">
        <ItemTemplate><asp:Label ID="lblItemResult" runat="server" /></ItemTemplate>
      </asp:Repeater>
    </ul>
  </form>
</body>
</html>
