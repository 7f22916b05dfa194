<%@ Control Language="C#" Inherits="Sitecore.Video.Brightcove.UI.PlaylistAddUpdate" %>
<%-- The form of a new playlist: its fields (filter tags comma-separated) and type. --%>
<table class="bc-form">
  <tr><td>Name:</td><td><asp:TextBox ID="txtPlaylistName" runat="server" /></td></tr>
  <tr><td>Reference ID:</td><td><asp:TextBox ID="txtReferenceID" runat="server" /></td></tr>
  <tr><td>Short Description:</td><td><asp:TextBox ID="txtShortDescription" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>Filter Tags:</td><td><asp:TextBox ID="txtFilterTags" runat="server" /></td></tr>
  <tr><td>Type:</td><td><asp:DropDownList ID="ddlPlaylistType" runat="server"><asp:ListItem>EXPLICIT</asp:ListItem><asp:ListItem>OLDEST_TO_NEWEST</asp:ListItem><asp:ListItem>NEWEST_TO_OLDEST</asp:ListItem><asp:ListItem>ALPHABETICAL</asp:ListItem><asp:ListItem>PLAYS_TOTAL</asp:ListItem><asp:ListItem>PLAYS_TRAILING_WEEK</asp:ListItem></asp:DropDownList></td></tr>
</table>
