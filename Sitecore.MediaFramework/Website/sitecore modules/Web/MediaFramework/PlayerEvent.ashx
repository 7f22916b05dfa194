<%@ WebHandler Language="C#" Class="Sitecore.MediaFramework.Analytics.PlayerEventHandler" %>
