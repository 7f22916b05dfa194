using Sitecore.Web.UI.HtmlControls;

namespace Sitecore.Video.Brightcove.HtmlControls
{
    /// <summary>
    /// Multilist of the media items below the root of a data context (the video silo of the video
    /// dialogs). The selected items post back as "ID_Value", their IDs or paths '|'-separated. Until
    /// the author chooses, the item in the data context's folder is the selected one.
    /// </summary>
    public class SiloMultilist : Control
    {
        private string value;

        public string DataContext { get; set; }

        public override string PostKey
        {
            get { return ID + "_Value"; }
        }

        public override string Value
        {
            get
            {
                if (this.value != null)
                {
                    return this.value;
                }

                var dataContext = FindInForm<DataContext>(DataContext);
                return dataContext == null ? string.Empty : dataContext.Folder ?? string.Empty;
            }
            set { this.value = value; }
        }
    }
}
