<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Ooyala.EditorTabs.PreviewVideo" %>
<%-- The video preview editor tab of a video or channel (PreviewVideo.aspx?id=ITEM): its player. --%>
<!DOCTYPE html>
<html>
<head><title>Video Preview</title></head>
<body>
  <form id="form1" runat="server">
    <h2 id="PreviewTitle" runat="server"></h2>
    <div id="VideoContainer" runat="server"></div>
  </form>
</body>
</html>
