<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Video.Brightcove.Website.Analytics.BrightcoveVideoPausedEvent" %>
<%-- The player's "paused" event (Player/VideoEvents.js) for the video ?video, registered on the visit. --%>
<!DOCTYPE html>
<html>
<head><title>Brightcove Video Paused</title></head>
<body>
  <form id="form1" runat="server"></form>
</body>
</html>
