<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcoveLibraryTab" %>
<%-- The library's tab: the entries of the sync queue. --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <asp:Literal ID="ltlFiles" runat="server" />
  <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="DoWork" />
</asp:Content>
