<%@ Control Language="C#" Inherits="Sitecore.Video.Brightcove.UI.VideoAddUpdate" %>
<%-- The form of a new video: its file and fields (tags comma-separated). --%>
<table class="bc-form">
  <tr><td>File:</td><td><asp:FileUpload ID="fuVideo" runat="server" /></td></tr>
  <tr><td>Name:</td><td><asp:TextBox ID="txtVideoName" runat="server" /></td></tr>
  <tr><td>Reference ID:</td><td><asp:TextBox ID="txtReferenceID" runat="server" /></td></tr>
  <tr><td>Short Description:</td><td><asp:TextBox ID="txtShortDescription" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>Long Description:</td><td><asp:TextBox ID="txtLongDescription" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>Tags:</td><td><asp:TextBox ID="txtTags" runat="server" /></td></tr>
  <tr><td>Economics:</td><td><asp:DropDownList ID="ddlEconomics" runat="server"><asp:ListItem>FREE</asp:ListItem><asp:ListItem>AD_SUPPORTED</asp:ListItem></asp:DropDownList></td></tr>
</table>
