// Stand-in for the host's template manager: the templates of a database, from its template items.
using Sitecore.Data.Templates;

namespace Sitecore.Data.Managers
{
    public static class TemplateManager
    {
        public static Template GetTemplate(ID templateId, Database database)
        {
            return database.GetTemplateDefinition(templateId);
        }
    }
}
