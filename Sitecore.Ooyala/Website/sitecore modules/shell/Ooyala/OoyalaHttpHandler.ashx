<%@ WebHandler Language="C#" Class="Sitecore.Ooyala.OoyalaControls.OoyalaHttpHandler" %>
