<%@ Control Language="C#" Inherits="Sitecore.Video.Brightcove.UI.ImageAdd" %>
<%-- The form of an image for a video: its file, type and reference ID, and whether the service resizes it. --%>
<table class="bc-form">
  <tr><td>File:</td><td><asp:FileUpload ID="fuImage" runat="server" /></td></tr>
  <tr><td>Type:</td><td><asp:DropDownList ID="ddlType" runat="server"><asp:ListItem>THUMBNAIL</asp:ListItem><asp:ListItem>VIDEO_STILL</asp:ListItem><asp:ListItem>SYNDICATION_STILL</asp:ListItem><asp:ListItem>BACKGROUND</asp:ListItem><asp:ListItem>LOGO</asp:ListItem><asp:ListItem>LOGO_OVERLAY</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>Reference ID:</td><td><asp:TextBox ID="txtReferenceID" runat="server" /></td></tr>
  <tr><td>Resize:</td><td><asp:CheckBox ID="cbResize" runat="server" Checked="true" /></td></tr>
</table>
