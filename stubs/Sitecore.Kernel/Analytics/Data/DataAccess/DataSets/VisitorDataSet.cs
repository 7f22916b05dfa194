// Stand-in for the host's analytics data: a page of a visit (the tracker's current page).
namespace Sitecore.Analytics.Data.DataAccess.DataSets
{
    public class VisitorDataSet
    {
        public class PagesRow
        {
            /// <summary>Whether the page was cancelled, so that it is not recorded.</summary>
            public bool IsCancelled { get; private set; }

            public void Cancel()
            {
                IsCancelled = true;
            }
        }
    }
}
