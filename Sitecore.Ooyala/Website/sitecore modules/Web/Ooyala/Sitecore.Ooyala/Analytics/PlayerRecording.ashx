<%@ WebHandler Language="C#" Class="Sitecore.Ooyala.Analytics.PlayerRecording" %>
