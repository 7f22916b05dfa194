<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.Ooyala.EditorTabs.ContentLoader" %>
<%-- The account's "Load Content" editor tab (ContentLoader.aspx?id=ACCOUNT ID): starts the load or sync
     of the account through OoyalaHttpHandler (type 6) and follows its job (type 7) until it is done. --%>
<!DOCTYPE html>
<html>
<head>
  <title>Load Content</title>
  <style>
    body { font: 13px sans-serif; }
    #Error { color: #c00; }
  </style>
</head>
<body>
  <form id="form1" runat="server">
    <input type="hidden" id="dAccountItemId" runat="server" />
    <input type="hidden" id="tbApiKeyHiden" runat="server" />
    <input type="hidden" id="tbApiSecretHiden" runat="server" />
    <p><span id="API_Key" runat="server"></span> <span id="ApiKeyValue"></span></p>
    <p><span id="API_Secret" runat="server"></span> <span id="ApiSecretValue"></span></p>
    <input type="button" id="ContentLoaderButton" runat="server" onclick="loadContent()" />
    <p id="Action"></p>
    <p id="Error"></p>
    <ol id="Logs"></ol>
  </form>
  <script type="text/javascript">
    var handler = '../OoyalaHttpHandler.ashx';
    var inProcess = 1;

    function value(id) {
      return document.getElementById(id).value;
    }

    function show(answer) {
      document.getElementById('Action').textContent = answer.Action || '';
      document.getElementById('Error').textContent = answer.Error || '';
      var logs = document.getElementById('Logs');
      logs.innerHTML = '';
      (answer.Logs || []).forEach(function (log) {
        var entry = document.createElement('li');
        entry.textContent = log;
        logs.appendChild(entry);
      });
      document.getElementById('ContentLoaderButton').disabled = answer.Status == inProcess;
    }

    function request(query, done) {
      var xhr = new XMLHttpRequest();
      xhr.open('GET', handler + '?' + query);
      xhr.onload = function () { done(JSON.parse(xhr.responseText)); };
      xhr.send();
    }

    function poll() {
      request('type=7&accountId=' + encodeURIComponent(value('dAccountItemId')), function (answer) {
        show(answer);
        if (answer.Status == inProcess) {
          setTimeout(poll, 1000);
        }
      });
    }

    function loadContent() {
      request('type=6&accountId=' + encodeURIComponent(value('dAccountItemId')) +
        '&apiKey=' + encodeURIComponent(value('tbApiKeyHiden')) +
        '&apiSecret=' + encodeURIComponent(value('tbApiSecretHiden')), function (answer) {
          show(answer);
          if (answer.Status == inProcess) {
            setTimeout(poll, 1000);
          }
        });
    }

    document.getElementById('ApiKeyValue').textContent = value('tbApiKeyHiden');
    document.getElementById('ApiSecretValue').textContent = value('tbApiSecretHiden').replace(/./g, '*');
  </script>
</body>
</html>
