<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Video.Brightcove.Website.Analytics.BrightcoveVideoFinishedEvent" %>
<%-- The player's "finished" event (Player/VideoEvents.js) for the video ?video, registered on the visit. --%>
<!DOCTYPE html>
<html>
<head><title>Brightcove Video Finished</title></head>
<body>
  <form id="form1" runat="server"></form>
</body>
</html>
