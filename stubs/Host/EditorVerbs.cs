// Stand-in for the host's shell (continued): a Sheer dialog as its client page runs it, the renderField
// pipeline for a field, an installer post-step, and the rich-text editor opening a field.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Sitecore;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Install.Framework;
using Sitecore.Pipelines;
using Sitecore.Pipelines.RenderField;
using Sitecore.Shell.Controls.RichTextEditor;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Sheer;
using Sitecore.Web.UI.XmlControls;
using Telerik.Web.UI;

namespace Host
{
    public static partial class Program
    {
        /// <summary>dialog NAME [?QUERY|URL] [ControlId=Value ...] [--event MESSAGE ...] [--ok|--cancel]: the XML
        /// control's first request (on the dialog's URL), then a postback of each client event (e.g.
        /// "SearcherBox.Search()") and, with --ok or --cancel, of that button, with the controls' values
        /// and the ones given.</summary>
        private static int Dialog(string[] args)
        {
            string name = args[0];
            string address = args.Skip(1).FirstOrDefault(a => a.StartsWith("?") || a.StartsWith("http"));
            var url = new Uri(address != null && address.StartsWith("http") ? address : "http://127.0.0.1/sitecore/shell/default.aspx?xmlcontrol=" + name + "&" + (address ?? "?").Substring(1));
            // Mono reads System.Net's settings through ASP.NET's configuration once a request is set, which
            // a console has not: they are read first, without the request of a command that opened the dialog,
            // whose session the dialog shares (else a new one, as the browser's).
            HttpContext opener = HttpContext.Current;
            HttpContext.Current = null;
            System.Net.WebRequest.Create(url);
            System.Net.ServicePointManager.FindServicePoint(url);
            HttpContext.Current = new HttpContext(new HttpRequest(string.Empty, url.GetLeftPart(UriPartial.Path), url.Query.TrimStart('?')), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, opener != null ? SessionStateUtility.GetHttpSessionStateFromContext(opener) : new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            var page = new ClientPage();
            Context.ClientPage = page;
            XmlControl control = ControlFactory.GetControl(name);
            if (control == null)
                return NotFound("xml control " + name);
            control.Load();
            foreach (Control bound in control.Bound)
            {
                var combobox = bound as Combobox;
                Console.WriteLine("control: {0} = {1}", bound.ID, combobox == null ? bound.Value : string.Join(", ", combobox.Controls.OfType<ListItem>().Select(i => i == combobox.SelectedItem ? "[" + i.Header + "]" : i.Header)));
            }
            string[] events = args.Select((a, n) => a == "--event" && n + 1 < args.Length ? args[n + 1] : null).Where(e => e != null).ToArray();
            var values = new NameValueCollection();
            foreach (string value in args.Skip(1).Where(a => a != address && a.Contains("=") && !events.Contains(a)))
                values[value.Substring(0, value.IndexOf('='))] = value.Substring(value.IndexOf('=') + 1);
            string button = args.Contains("--ok") ? "OK" : args.Contains("--cancel") ? "Cancel" : null;
            foreach (string message in button == null ? events : events.Concat(new[] { button }))
                control.PostBack(values, message);
            foreach (ClientCommand command in page.ClientResponse.Commands)
                Console.WriteLine(command);
            return 0;
        }

        /// <summary>field ITEM FIELD: what the renderField pipeline makes of the field.</summary>
        private static int RenderField(string path, string fieldName)
        {
            Item item = Context.ContentDatabase.GetItem(path);
            if (item == null)
                return NotFound(path);
            var args = new RenderFieldArgs { Item = item, FieldName = fieldName };
            CorePipeline.Run("renderField", args);
            Console.WriteLine(args.Result.FirstPart);
            return 0;
        }

        /// <summary>install TYPE: runs the post-step of that class, as the installer does after a package.</summary>
        private static int Install(string typeName)
        {
            var postStep = (IPostStep)Activator.CreateInstance(Type.GetType(typeName, true), true);
            postStep.Run(new TaskOutput(), new NameValueCollection());
            Console.WriteLine("post-step: {0} ran", postStep.GetType().FullName);
            return 0;
        }

        /// <summary>rte ITEM FIELD: the rich-text editor opens the field with the configuration of the HTML
        /// editor profile that the field's Source names (else setting HtmlEditor.DefaultProfile); prints the
        /// HTML that the editor keeps.</summary>
        private static int Rte(string path, string fieldName)
        {
            Item item = Context.ContentDatabase.GetItem(path);
            Field field = item == null ? null : item.Fields[fieldName];
            if (field == null)
                return NotFound(path + " " + fieldName);
            string source = item.Database.GetItem(field.ID)["Source"];
            Item profile = Database.GetDatabase("core").GetItem(source.Length > 0 ? source : Settings.GetSetting("HtmlEditor.DefaultProfile"));
            if (profile == null)
                return NotFound("profile " + source);
            var editor = new RadEditor { Content = field.Value };
            EditorConfiguration.Create(profile).Apply(editor);
            Console.WriteLine("profile: " + profile.Paths.FullPath);
            Console.WriteLine(editor.Content);
            return 0;
        }

        private class TaskOutput : ITaskOutput
        {
        }
    }
}
