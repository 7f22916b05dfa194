<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Ooyala.EditorTabs.PreviewImages" %>
<%-- The preview image editor tab of a video (PreviewImages.aspx?id=ITEM): its current preview image and
     the images that the service took from the video; a click on one chooses its time, Save makes it the
     primary image in the service and the item's Preview Image Url. --%>
<!DOCTYPE html>
<html>
<head>
  <title>Preview Image</title>
  <style>
    #flip li { display: inline-block; list-style: none; margin: 4px; cursor: pointer; }
    #flip img { width: 120px; }
  </style>
</head>
<body>
  <form id="form1" runat="server">
    <h2 id="PreviewTitle" runat="server"></h2>
    <asp:Image ID="SelectedPreviewImg" runat="server" Width="320" />
    <div id="GalleryBox" runat="server">
      <ul id="flip" runat="server"></ul>
      <span id="ImageCounter" runat="server" style="display: none"></span>
    </div>
    <asp:TextBox ID="SelectedImageTimeBox" runat="server" />
    <asp:Button ID="SaveButton" runat="server" OnClick="SaveButtonClick" />
  </form>
  <script type="text/javascript">
    document.getElementById('flip').onclick = function (e) {
      if (e.target.id.indexOf('previewimg_') == 0) {
        document.getElementById('<%= SelectedImageTimeBox.ClientID %>').value = e.target.id.substring(11);
      }
    };
  </script>
</body>
</html>
