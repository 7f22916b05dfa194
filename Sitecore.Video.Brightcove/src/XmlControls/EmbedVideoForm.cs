using Sitecore.Diagnostics;
using Sitecore.Web;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Video.Brightcove.XmlControls
{
    /// <summary>
    ///     Embed Video Form.
    /// </summary>
    public class EmbedVideoForm : BaseVideoForm
    {
        /// <summary>
        /// Handles a click on the OK button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        protected override void OnOK(object sender, System.EventArgs args)
        {
            Assert.ArgumentNotNull(sender, "sender");
            Assert.ArgumentNotNull(args, "args");
            var markup = GetMarkup();
            if (!string.IsNullOrEmpty(markup))
            {
                // In page editor mode the value returns through the dialog result; otherwise the
                // host page inserts it.
                if (Mode == "webedit")
                {
                    SheerResponse.SetDialogValue(markup);
                    base.OnOK(sender, args);
                    return;
                }
                // The escaped markup is placed straight into the call as its string argument.
                SheerResponse.Eval(string.Format("scCloseEmbed({0})", markup));
            }
        }
    }
}
