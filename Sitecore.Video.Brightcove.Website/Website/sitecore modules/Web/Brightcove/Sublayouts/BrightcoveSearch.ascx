<%@ Control Language="C#" AutoEventWireup="true" Inherits="Sitecore.Video.Brightcove.Website.Sublayouts.BrightcoveSearch" %>
<%-- The search of the items below the tab's item (?id, ?database) in the index of Brightcove.Search.Index.Name, by type and text;
     a video or playlist result can be deleted (master only, with delete rights). --%>
<asp:PlaceHolder ID="phTemplateSearch" runat="server">Type: <asp:DropDownList ID="ddlTemplateSearch" runat="server" /></asp:PlaceHolder>
<asp:TextBox ID="txtQuery" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<p><asp:Literal ID="ltlResultCount" runat="server" /></p>
<asp:Repeater ID="rptResult" runat="server">
  <HeaderTemplate><table><tr><th>Item</th><th>Type</th><th>Brightcove ID</th><th></th></tr></HeaderTemplate>
  <ItemTemplate>
    <tr><td><asp:Label ID="lblItemName" runat="server" /></td><td><asp:Label ID="lblItemType" runat="server" /></td><td><asp:Label ID="lblBrightcoveId" runat="server" /></td>
      <td><asp:ImageButton ID="btnDelete" runat="server" CommandName="Delete" Visible="false" ImageUrl="/sitecore/shell/themes/standard/Applications/16x16/delete.png" AlternateText="Delete" /></td></tr>
  </ItemTemplate>
  <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
