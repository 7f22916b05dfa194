<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcoveVideoTab" %>
<%-- The video item's tab (?id, ?database): its details and its upload status in the service; an update of the videos. --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <table>
    <tr><td>Video ID:</td><td><asp:Literal ID="ltlVideoID" runat="server" /></td></tr>
    <tr><td>Upload Status:</td><td><asp:Literal ID="ltlStatus" runat="server" /></td></tr>
    <tr><td>Created:</td><td><asp:Literal ID="ltlCreation" runat="server" /></td></tr>
    <tr><td>Published:</td><td><asp:Literal ID="ltlPublished" runat="server" /></td></tr>
    <tr><td>Modified:</td><td><asp:Literal ID="ltlModified" runat="server" /></td></tr>
    <tr><td>Length:</td><td><asp:Literal ID="ltlLength" runat="server" /></td></tr>
    <tr><td>Plays:</td><td><asp:Literal ID="ltlPlays" runat="server" /></td></tr>
    <tr><td>Plays (trailing week):</td><td><asp:Literal ID="ltlPlaysTrailing" runat="server" /></td></tr>
  </table>
  <asp:Button ID="btnUpdate" runat="server" Text="Update" OnClick="btnUpdate_Click" />
  <p><asp:Literal ID="ltlUpdateMessage" runat="server" /></p>
  <asp:Literal ID="ltlError" runat="server" />
</asp:Content>
