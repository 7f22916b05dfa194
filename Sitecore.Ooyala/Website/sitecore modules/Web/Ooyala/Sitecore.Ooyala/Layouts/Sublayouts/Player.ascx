<%@ Control Language="C#" AutoEventWireup="true" Inherits="Sitecore.Ooyala.Layouts.Sublayouts.Player" %>
<%-- The Ooyala player sublayout: the player of its datasource (a video or channel item), sized by its
     parameters Width and Height (or the query string's width, height and embedCode); in the page editor
     and when debugging, the item's preview image or name instead. --%>
<script type="text/javascript" src="/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Analytics/PlayerRecording.js"></script>
<table>
  <tr>
    <td id="PlayerForm" runat="server"></td>
  </tr>
</table>
