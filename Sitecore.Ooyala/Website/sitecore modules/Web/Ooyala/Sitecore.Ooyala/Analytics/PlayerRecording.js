// The video player's events (the player calls receiveOoyalaEvent, the callback that the player page
// and the sublayout give it) go to PlayerRecording.ashx, which registers them as the video's analytics
// page events and goals.
function receiveOoyalaEvent(playerId, eventName, parameters) {
  var player = document.getElementById(playerId);
  var embedCode = player && player.getEmbedCode ? player.getEmbedCode() : '';
  var events = {
    playComplete: ['PlayComplete', 'TheWholeVideoWasPlayed'],
    playheadTimeChanged: ['PlayheadTimeChanged', 'ProccessPlayheadTimeChanged'],
    playbackAborted: ['PlaybackAborted']
  };
  (events[eventName] || []).forEach(function (name) {
    var query = 'eventName=' + name + '&video=' + encodeURIComponent(embedCode);
    if (parameters && parameters.playheadTime !== undefined) {
      query += '&playheadTime=' + parameters.playheadTime + '&totalTime=' + parameters.totalTime;
    }
    new Image().src = '/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Analytics/PlayerRecording.ashx?' + query;
  });
}
