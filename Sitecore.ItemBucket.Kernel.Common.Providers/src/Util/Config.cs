using Sitecore.Data;

namespace Sitecore.ItemBucket.Kernel.Util
{
    public class Config
    {
        public static ID ContainerTemplateId
        {
            get
            {
                // The template of the dated bucket folders; the standard Folder template when the
                // setting is absent.
                return ID.Parse(Sitecore.Configuration.Settings.GetSetting("ItemBucket.ContainerTemplateId", TemplateIDs.Folder.ToString()));
            }
        }
    }
}
