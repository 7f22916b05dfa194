<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcovePlaylistImagesTab" %>
<%-- The playlist item's images tab (?id, ?database): its thumbnail, if it has one. --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <asp:Panel ID="pnlThumb" runat="server" Visible="false">Thumbnail:<br /><asp:Image ID="imgThumb" runat="server" /></asp:Panel>
  <asp:Literal ID="ltlError" runat="server" />
</asp:Content>
