// Stand-in for the rich-text editor control: the HTML it keeps (Content) is the HTML it is given, passed
// through its enabled content filters. RemoveScripts, on unless disabled, removes the script elements.
using System;
using HtmlAgilityPack;

namespace Telerik.Web.UI
{
    [Flags]
    public enum EditorFilters
    {
        None = 0,
        RemoveScripts = 1
    }

    public class RadEditor
    {
        private string content = string.Empty;
        private EditorFilters filters = EditorFilters.RemoveScripts;

        public string Content
        {
            get { return Filter(content); }
            set { content = value ?? string.Empty; }
        }

        public void DisableFilter(EditorFilters filter)
        {
            filters &= ~filter;
        }

        private string Filter(string html)
        {
            if ((filters & EditorFilters.RemoveScripts) == 0)
                return html;
            var document = new HtmlDocument();
            document.LoadHtml(html);
            var scripts = document.DocumentNode.SelectNodes("//script");
            if (scripts == null)
                return html;
            foreach (HtmlNode script in scripts)
                script.Remove();
            return document.DocumentNode.OuterHtml;
        }
    }
}
