// The player's template load handler (its object tag's templateLoadHandler): the player reports that a
// video started, paused or finished to the analytics pages, with the video's ID.
function onTemplateLoad(experienceId) {
  var player = brightcove.api.getExperience(experienceId).getModule(brightcove.api.modules.APIModules.VIDEO_PLAYER);
  var events = brightcove.api.events.MediaEvent;
  var report = function (name) {
    return function (event) {
      new Image().src = "/sitecore modules/Web/Brightcove/Analytics/BrightcoveVideo" + name + "Event.aspx?video=" + encodeURIComponent(event.media.id);
    };
  };
  player.addEventListener(events.BEGIN, report("Started"));
  player.addEventListener(events.STOP, report("Paused"));
  player.addEventListener(events.COMPLETE, report("Finished"));
}
