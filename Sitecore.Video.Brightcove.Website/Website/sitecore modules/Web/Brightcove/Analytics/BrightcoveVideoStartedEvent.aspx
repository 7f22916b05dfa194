<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Video.Brightcove.Website.Analytics.BrightcoveVideoStartedEvent" %>
<%-- The player's "started" event (Player/VideoEvents.js) for the video ?video, registered on the visit. --%>
<!DOCTYPE html>
<html>
<head><title>Brightcove Video Started</title></head>
<body>
  <form id="form1" runat="server"></form>
</body>
</html>
