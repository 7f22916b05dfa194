<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Ooyala.Layouts.OoyalaVideoPlayer.Default" %>
<%-- The player page that the editors' frames show (Default.aspx?height=H&width=W&embedCode=E): the video
     service's player of the embed code, whose events go to PlayerRecording.ashx. In a frame, the page
     posts the URL of the page around it (RTEInfoHiddenField), whose mode (sc_mode, sc_debug) tells
     whether the events are recorded. --%>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
  <title>Ooyala Video Player</title>
  <script type="text/javascript" src="../../Analytics/PlayerRecording.js"></script>
</head>
<body style="margin: 0">
  <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:UpdatePanel ID="RTEInfoUpdatePanel" runat="server" OnLoad="RTEInfoUpdatePanel_Load">
      <ContentTemplate>
        <asp:HiddenField ID="RTEInfoHiddenField" runat="server" />
      </ContentTemplate>
    </asp:UpdatePanel>
  </form>
  <script type="text/javascript" src="<%: Sitecore.Ooyala.Manager.Constants.OoyalaConstants.Paths.OoyalaPlayer + "?callback=receiveOoyalaEvent&width=" + HttpUtility.UrlEncode(Request.QueryString["width"]) + "&height=" + HttpUtility.UrlEncode(Request.QueryString["height"]) + "&embedCode=" + HttpUtility.UrlEncode(Request.QueryString["embedCode"]) %>"></script>
  <script type="text/javascript">
    if (window.parent !== window && !<%= IsPostBack ? "true" : "false" %>) {
      var field = document.getElementById('<%= RTEInfoHiddenField.ClientID %>');
      try { field.value = window.parent.location.href; } catch (e) { field.value = 'ribbon'; }
      __doPostBack('<%= RTEInfoUpdatePanel.ClientID %>', '');
    }
  </script>
</body>
</html>
