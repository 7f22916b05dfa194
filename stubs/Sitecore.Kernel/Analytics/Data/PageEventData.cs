// Stand-in for the host's page event: what the code registers on the tracker's current page.
namespace Sitecore.Analytics.Data
{
    public class PageEventData
    {
        public PageEventData(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string Text { get; set; }

        public string DataKey { get; set; }

        public string Data { get; set; }
    }
}
