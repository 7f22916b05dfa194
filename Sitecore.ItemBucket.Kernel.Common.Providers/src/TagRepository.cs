/*
 * Holds one database, set once by the constructor and kept in a readonly field.
 */
namespace Sitecore.ItemBucket.Kernel.Common
{
    public class TagRepository
    {
        private readonly Sitecore.Data.Database database;

        public TagRepository(Sitecore.Data.Database database)
        {
            this.database = database;
        }
    }
}
