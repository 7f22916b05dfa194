<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="BCLibrary.Master" Inherits="Sitecore.Video.Brightcove.Website.EditorTabs.BrightcoveVideoImagesTab" %>
<%@ Register TagPrefix="bc" TagName="ImageAdd" Src="../Controls/ImageAdd.ascx" %>
<%-- The video item's images tab (?id, ?database): a new image for the video, its thumbnail and still. --%>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
  <bc:ImageAdd ID="iaAdd" runat="server" />
  <asp:Button ID="btnAddImage" runat="server" Text="Add Image" OnClick="btnAddImage_Click" />
  <asp:Panel ID="pnlImageMessage" runat="server" Visible="false"><asp:Literal ID="ltlImageMessage" runat="server" /></asp:Panel>
  <asp:Panel ID="pnlThumb" runat="server" Visible="false">Thumbnail:<br /><asp:Image ID="imgThumb" runat="server" /></asp:Panel>
  <asp:Panel ID="pnlStill" runat="server" Visible="false">Video still:<br /><asp:Image ID="imgStill" runat="server" /></asp:Panel>
  <asp:Literal ID="ltlError" runat="server" />
</asp:Content>
