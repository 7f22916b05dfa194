<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcoveAccountTab" %>
<%@ Register TagPrefix="sc" Namespace="Sitecore.Web.UI.WebControls" Assembly="Sitecore.Kernel" %>
<%-- The account item's tab (?id, ?database): its video and playlist counts, the sync queue, and the search of its items. --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <p>Videos: <asp:Literal ID="ltlTotalVideos" runat="server" /><br />Playlists: <asp:Literal ID="ltlTotalPlaylists" runat="server" /></p>
  <asp:Button ID="btnDownload" runat="server" Text="Download" OnClick="btnDownload_Click" />
  <asp:Button ID="btnProcessQueue" runat="server" Text="Process Queue" OnClick="btnProcessQueue_Click" />
  <p><asp:Literal ID="ltlUpdateMessage" runat="server" /></p>
  <sc:Sublayout ID="scSubSearch" runat="server" Path="/sitecore modules/Web/Brightcove/Sublayouts/BrightcoveSearch.ascx" />
  <asp:Literal ID="ltlError" runat="server" />
</asp:Content>
