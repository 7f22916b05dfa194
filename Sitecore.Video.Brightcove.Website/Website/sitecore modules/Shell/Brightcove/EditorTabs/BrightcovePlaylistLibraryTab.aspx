<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcovePlaylistLibraryTab" %>
<%@ Register TagPrefix="bc" TagName="PlaylistAddUpdate" Src="../Controls/PlaylistAddUpdate.ascx" %>
<%-- The playlist library's tab (?id, ?database): the account's playlist count, the sync queue, and a new playlist. --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <p>Playlists: <asp:Literal ID="ltlTotalPlaylists" runat="server" /></p>
  <asp:Button ID="btnUpdatePlaylists" runat="server" Text="Update Playlists" OnClick="btnUpdatePlaylists_Click" />
  <asp:Button ID="btnProcessQueue" runat="server" Text="Process Queue" OnClick="btnProcessQueue_Click" />
  <asp:Panel ID="pnlCreate" runat="server" Visible="false">
    <bc:PlaylistAddUpdate ID="plPlaylist" runat="server" />
    <asp:Button ID="btnAddPlaylist" runat="server" Text="Add Playlist" OnClick="btnAddPlaylist_Click" />
  </asp:Panel>
  <p><asp:Literal ID="ltlMessage" runat="server" /><asp:Literal ID="ltlUpdateMessage" runat="server" /></p>
  <asp:Literal ID="ltlError" runat="server" />
</asp:Content>
