// Stand-in for the host's database (continued): a template item by its ID.
using Sitecore.Data.Items;

namespace Sitecore.Data
{
    public partial class Database
    {
        public TemplateItem GetTemplate(ID templateId)
        {
            return GetTemplateDefinition(templateId) == null ? null : new TemplateItem(GetItem(templateId));
        }
    }
}
