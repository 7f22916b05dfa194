/*
 * A plain data holder with six settable string properties, such as Icon, ID and Status, and no
 * logic.
 */
#region
#endregion

namespace Sitecore.Ooyala.EditorTabs
{
    public class ItemSource
    {
        #region Public Properties
        public string Icon { get; set; }
        public string ID { get; set; }
        public string ItemName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        #endregion
    }
}
