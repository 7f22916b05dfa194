<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcoveVideoLibraryTab" %>
<%@ Register TagPrefix="bc" TagName="VideoAddUpdate" Src="../Controls/VideoAddUpdate.ascx" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%-- The video library's tab (?id, ?database): the account's video count, the sync queue, a new video, several new videos. --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <p>Videos: <asp:Literal ID="ltlTotalVideos" runat="server" /></p>
  <asp:Button ID="btnUpdate" runat="server" Text="Update Videos" OnClick="btnUpdate_Click" />
  <asp:Button ID="btnProcessQueue" runat="server" Text="Process Queue" OnClick="btnProcessQueue_Click" />
  <asp:Panel ID="pnlUpload" runat="server">
    <bc:VideoAddUpdate ID="uvVideo" runat="server" />
    <asp:Button ID="btnAddVideo" runat="server" Text="Add Video" OnClick="btnAddVideo_Click" />
    <asp:Label ID="lblSingleMessage" runat="server" />
    <telerik:RadScriptManager ID="rsmUploadMultipleVideos" runat="server" />
    <telerik:RadUpload ID="ruUploadMultipleVideos" runat="server" />
    <asp:Button ID="btnAddMultipleVideos" runat="server" Text="Add Videos" OnClick="btnAddMultipleVideos_Click" />
    <asp:Label ID="lblMultipleMessage" runat="server" />
  </asp:Panel>
  <p><asp:Literal ID="ltlUpdateMessage" runat="server" /></p>
  <asp:Literal ID="ltlError" runat="server" />
</asp:Content>
