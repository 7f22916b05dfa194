<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Ooyala.OoyalaControls.UploadVideo" %>
<%-- The upload form of a new video that ooyala:videoUpload opens
     (UploadVideo.aspx?accId=ACCOUNT&videoId=ITEM&name=NAME&maxFileSize=BYTES&type=0|1): sends the chosen
     file to OoyalaHttpHandler (type 1), follows the upload (2), cancels it (3), closes the form (4: the
     item goes unless the upload is done) or cancels and closes (5). --%>
<!DOCTYPE html>
<html>
<head>
  <title>Upload Video</title>
  <style>
    body { font: 13px sans-serif; }
    #Error { color: #c00; }
  </style>
</head>
<body>
  <form id="form1" runat="server">
    <p>Name <input type="text" id="Name" value="<%: Request.QueryString["name"] %>" /></p>
    <p>Description <input type="text" id="Description" /></p>
    <p><input type="file" id="File" /> (at most <%: Request.QueryString["maxFileSize"] %> bytes)</p>
    <input type="button" id="Upload" value="Upload" onclick="upload()" />
    <input type="button" id="Cancel" value="Cancel" onclick="send(3)" />
    <input type="button" id="Close" value="Close" onclick="send(uploading ? 5 : 4, function () { window.close(); })" />
    <p id="Progress"></p>
    <p id="Error"></p>
  </form>
  <script type="text/javascript">
    var query = new URLSearchParams(location.search);
    var handler = 'OoyalaHttpHandler.ashx?videoId=' + encodeURIComponent(query.get('videoId'));
    var uploading = false;

    function send(type, done) {
      var xhr = new XMLHttpRequest();
      xhr.open('GET', handler + '&type=' + type);
      xhr.onload = function () { uploading = false; if (done) done(xhr.responseText); };
      xhr.send();
    }

    function poll() {
      send(2, function (text) {
        var status = JSON.parse(text);
        uploading = !status.Failed && status.Status < 100;
        document.getElementById('Progress').textContent = status.Failed ? '' : status.Status + '%';
        document.getElementById('Error').textContent = status.Message || '';
        if (uploading) {
          setTimeout(poll, 1000);
        }
      });
    }

    function upload() {
      var data = new FormData();
      data.append('file', document.getElementById('File').files[0]);
      var xhr = new XMLHttpRequest();
      xhr.open('POST', 'OoyalaHttpHandler.ashx?type=1&videoID=' + encodeURIComponent(query.get('videoId')) +
        '&accountID=' + encodeURIComponent(query.get('accId')) +
        '&videoName=' + encodeURIComponent(document.getElementById('Name').value) +
        '&videoDescription=' + encodeURIComponent(document.getElementById('Description').value));
      xhr.onload = function () {
        var answer = xhr.responseText ? JSON.parse(xhr.responseText) : {};
        document.getElementById('Error').textContent = answer.Errormessage || (answer.Status == 2 ? 'The file is larger than ' + answer.MaxSizeIs + ' MB.' : '');
        if (answer.Status == 1) {
          poll();
        }
      };
      uploading = true;
      xhr.send(data);
    }
  </script>
</body>
</html>
