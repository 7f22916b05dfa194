/*
 * Runs as an installer post-step that first imports every translation file found in a temp folder
 * into the core and master databases, then flags content templates in master as bucketable. Each
 * import is a background job that is started and awaited before the next one, so imports never
 * overlap and Run returns only after all of them finish. Missing templates, standard values or
 * fields are skipped without error.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Data.Managers;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Install.Framework;
using Sitecore.IO;
using Sitecore.Jobs;
using Sitecore.Shell.Applications.Globalization.ImportLanguage.ImportLanguageForm;

namespace Sitecore.Ooyala.Installer
{
    public class PostStepActions : IPostStep
    {
        /// <summary>
        /// An exception from the import step ends Run before any template is changed.
        /// </summary>
        public void Run(ITaskOutput output, NameValueCollection metaData)
        {
            this.ImportTranslation();
            this.MakeTemplatesBucketable();
        }

        protected void MakeTemplatesBucketable()
        {
            // Both listed templates get Bucketable set on their own template item, while the third
            // template gets Is Bucket on its standard values, so items of that template take it as
            // their default.
            var masterDb = Factory.GetDatabase("master");
            foreach (var templateIdText in new[]
            {
                "{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}",
                "{C65C1931-8EA9-413A-A613-5FF7F4E669EB}"
            })
            {
                var templateId = new ID(templateIdText);
                var template = masterDb.GetTemplate(templateId);
                if (template != null)
                {
                    this.SetFieldValue(template.InnerItem, "Bucketable", "1");
                }
            }
            var categoryStandardValues = GetStandardValues(new ID("{258771BF-DA1B-4901-BC37-E5FB1974DAC7}"), masterDb);
            this.SetFieldValue(categoryStandardValues, "Is Bucket", "1");
        }

        /// <summary>
        /// Returns null when the template is absent, which SetFieldValue then ignores.
        /// </summary>
        private Item GetStandardValues(ID templateId, Database db)
        {
            var template = db.GetTemplate(templateId);
            if (template == null)
            {
                return null;
            }
            return template.StandardValues;
        }

        /// <summary>
        /// Writes one field inside a BeginEdit/EndEdit pair; a null item or a field name the item
        /// lacks leaves it unchanged.
        /// </summary>
        private void SetFieldValue(Item item, string fieldName, string fieldValue)
        {
            if (item == null)
                return;

            Field field = item.Fields[fieldName];
            if (field != null)
            {
                item.Editing.BeginEdit();
                field.Value = fieldValue;
                item.Editing.EndEdit();
            }
        }

        protected void ImportTranslation()
        {
            string srcFolder = FileUtil.MapPath("temp");
            // Joined with this platform's separator. Directory.GetFiles throws if the folder does
            // not exist.
            srcFolder = StringUtil.Combine(srcFolder, "SPIF translations", Path.DirectorySeparatorChar.ToString());
            Log.Debug("The following folder is to be used to search translations: " + srcFolder);

            foreach (var translationFile in Directory.GetFiles(srcFolder))
            {
                this.ImportTranslation(translationFile);
            }
        }

        protected void ImportTranslation(string translationFile)
        {
            // The language list is read from core once per file and passed to both imports, so
            // both databases receive the same languages.
            var selectedLanguageNames = GetClientLanguages();
            this.ImportTranslation(translationFile, selectedLanguageNames, "core");
            this.ImportTranslation(translationFile, selectedLanguageNames, "master");
        }

        private void ImportTranslation(string translationFile, List<string> selectedLanguageNames, string database)
        {
            // ContextUser makes the job run as the current user.
            JobOptions options = new JobOptions("ImportLanguage", "ImportLanguage", "shell", new Importer(database, translationFile, selectedLanguageNames), "Import") { ContextUser = Context.User };

            Job job = JobManager.Start(options);

            // Polls every 500 ms until the job reports done; there is no timeout, so this call
            // waits as long as the job runs.
            while (job.IsDone == false)
            {
                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Collects the names of all languages defined in core; Assert throws if core cannot be
        /// found.
        /// </summary>
        private List<string> GetClientLanguages()
        {
            List<string> languages = new List<string>();
            Database coreDb = Sitecore.Configuration.Factory.GetDatabase("core");
            Assert.IsNotNull(coreDb, "Can't find core database");
            foreach (Language language in LanguageManager.GetLanguages(coreDb))
            {
                languages.Add(language.Name);
            }
            return languages;
        }
    }
}
