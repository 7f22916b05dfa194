<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcoveVideoPreviewTab" %>
<%@ Register TagPrefix="bc" Namespace="Sitecore.Video.Brightcove.UI" Assembly="Sitecore.Video.Brightcove" %>
<%-- The content editor's preview of a video, video player, playlist or playlist player item (?id, ?database). --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <asp:Literal ID="ltlMessage" runat="server" />
  <bc:VideoPlayer ID="vpPlayer" runat="server" />
  <asp:Literal ID="ltlError" runat="server" />
</asp:Content>
