namespace Sitecore.ItemBucket.Kernel.Common
{
    public static class CollectionExtensions
    {
        /// <summary>The first element of the sequence; the fallback is invoked only when there is none.</summary>
        public static T FirstOrLazy<T>(this System.Collections.Generic.IEnumerable<T> source, System.Func<T> fallback)
        {
            foreach (T element in source)
            {
                return element;
            }
            return fallback();
        }
    }
}
