<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcovePlaylistTab" %>
<%-- The playlist item's tab (?id, ?database): its ID, video count and account; an update of the playlist library. --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <p>Playlist ID: <asp:Literal ID="ltlPlaylistID" runat="server" /><br />Videos: <asp:Literal ID="ltlVideos" runat="server" /><br />Account: <asp:Literal ID="ltlAccount" runat="server" /></p>
  <asp:Button ID="btnUpdate" runat="server" Text="Update" OnClick="btnUpdate_Click" />
  <p><asp:Literal ID="ltlUpdateMessage" runat="server" /></p>
  <asp:Literal ID="ltlError" runat="server" />
</asp:Content>
