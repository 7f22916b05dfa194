<%@ Control Language="C#" AutoEventWireup="true" Inherits="Sitecore.Video.Brightcove.Website.Sublayouts.BrightcoveVideoPlayer" %>
<%@ Register TagPrefix="bc" Namespace="Sitecore.Video.Brightcove.UI" Assembly="Sitecore.Video.Brightcove" %>
<%-- The player of the datasource (a video player or playlist player item below a player item). --%>
<script type="text/javascript" src="/sitecore modules/Web/Brightcove/Player/VideoEvents.js"></script>
<bc:VideoPlayer ID="vpPlayer" runat="server" />
<asp:Label ID="lblSelect" runat="server" Visible="false" Text="Select a video player or playlist player item as the datasource." />
