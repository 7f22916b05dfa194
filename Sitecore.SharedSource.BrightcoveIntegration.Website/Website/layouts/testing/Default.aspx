<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.SharedSource.BrightcoveIntegration.Website.layouts.testing.Default" %>
<%@ Register TagPrefix="bc" Namespace="Sitecore.Video.Brightcove.UI" Assembly="Sitecore.Video.Brightcove" %>
<%-- A test layout: the first video player item and the first video item under the video module's media library
     folder (master) in the player control. --%>
<!DOCTYPE html>
<html>
<head><title>Testing</title></head>
<body>
  <form id="form1" runat="server">
    <bc:VideoPlayer ID="vpPlayer" runat="server" />
  </form>
</body>
</html>
