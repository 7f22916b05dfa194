<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Video.Brightcove.Website.LuceneIndexUtility" %>
<%-- The search indexes of <search><configuration>: the chosen ones rebuilt as jobs, and a search of one index by its
     root (item IDs), language, two field pairs, templates, related IDs and text. --%>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Lucene Index Utility</title></head>
<body>
  <form id="form1" runat="server">
    <h3>Rebuild</h3>
    <asp:CheckBoxList ID="cblIndexes" runat="server" />
    <p><asp:Button ID="btnRebuild" runat="server" Text="Rebuild" OnClick="RebuildBtn_Click" /></p>
    <h3>Search</h3>
    <p>Index: <asp:DropDownList ID="ddlIndexes" runat="server" /> Language: <asp:DropDownList ID="ddlLanguages" runat="server" /></p>
    <p>Root: <asp:TextBox ID="txtRoot" runat="server" /> Templates: <asp:TextBox ID="txtTemplates" runat="server" /> Related: <asp:TextBox ID="txtRelations" runat="server" /></p>
    <p>Field: <asp:TextBox ID="txtFieldName1" runat="server" /> Value: <asp:TextBox ID="txtFieldValue1" runat="server" /></p>
    <p>Field: <asp:TextBox ID="txtFieldName2" runat="server" /> Value: <asp:TextBox ID="txtFieldValue2" runat="server" /></p>
    <p>Text: <asp:TextBox ID="txtQuery" runat="server" /></p>
    <p><asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></p>
    <p><asp:Literal ID="ltlResultCount" runat="server" /></p>
    <ul>
      <asp:Repeater ID="rptResult" runat="server">
        <ItemTemplate><li><%# Eval("Name") %> <%# Eval("ItemID") %> <%# Eval("Language") %></li></ItemTemplate>
      </asp:Repeater>
    </ul>
  </form>
</body>
</html>
