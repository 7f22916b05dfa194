<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Video.Brightcove.Website.Player.Default" %>
<%-- The player of an embed code (?embedCode, ?database), embedded; the iframes and links of the rich text open it. --%>
<!DOCTYPE html>
<html>
<head>
  <title>Video Player</title>
  <script type="text/javascript" src="VideoEvents.js"></script>
</head>
<body>
  <form id="form1" runat="server">
    <asp:Literal ID="Literal1" runat="server" />
  </form>
</body>
</html>
