namespace Sitecore.Video.Brightcove.Player
{
	/// <summary>
	/// How VideoPlayerProvider renders a player. Iframe, the default, gives an iframe of the player
	/// page; Embedded the player itself (the brightcoveRenderPlayer pipeline); UrlOnly the URL of the
	/// player page; Hyperlink a link to it.
	/// </summary>
	public enum VideoPlayerRenderType
	{
		Iframe,
		Embedded,
		UrlOnly,
		Hyperlink
	}
}
