using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Sitecore.SharedSource.ContentSilo's silo viewer on the web host, over news items that three users created and updated.</summary>
    public class SiloViewerTests : IClassFixture<SiloViewerTests.WebHost>
    {
        private const string Viewer = "/sitecore%20modules/shell/silo/siloviewer.aspx?id=%7B24C5FCDD-C195-4179-9600-190315EC78DF%7D&la=en&db=master";

        private readonly WebHost host;

        public SiloViewerTests(WebHost host)
        {
            this.host = host;
        }

        [Fact]
        public void SiloViewerShowsTheItemsTheUserUpdatedLastAndFiltersByDatesAndUsers()
        {
            // The web host's user (anonymous: nobody signs in) imports news into hashed folders: the last five of those items are its own.
            host.Post("XmlImporterForm.aspx", "XMLFilePath", "~/App_Data/news.xml");
            Assert.Contains("rebuilt: brightcove", SearchTests.RunHost(host.Root, "rebuild", "brightcove"));

            Assert.Equal(Enumerable.Repeat("extranet\\Anonymous", 5), Names(host.Get(Viewer), "LastUpdated", 2));
            var updatedInJanuaryByEditor = new Dictionary<string, string> { { "updatedUser", "editor" }, { "createdUser", string.Empty }, { "UpdatedFilterCheckbox", "on" }, { "UpdatedPickerFrom", "2024-01-01T00:00:00" }, { "UpdatedPickerTo", "2024-01-31T00:00:00" }, { "RunButton", "Search" } };
            Assert.Equal(new[] { "Old Harbour Notes" }, Names(host.Submit(Viewer, updatedInJanuaryByEditor).Value, "ResultLabel", 1));
            var createdInJanuaryByEditorUpdatedByAdmin = new Dictionary<string, string> { { "updatedUser", "admin" }, { "createdUser", "editor" }, { "CreatedFilterCheckbox", "on" }, { "CreatedPickerFrom", "2024-01-01T00:00:00" }, { "CreatedPickerTo", "2024-01-31T00:00:00" }, { "RunButton", "Search" } };
            Assert.Equal(new[] { "Council Vote" }, Names(host.Submit(Viewer, createdInJanuaryByEditorUpdatedByAdmin).Value, "ResultLabel", 1));
        }

        /// <summary>The names (1) or the updating users (2) of the items that a label lists.</summary>
        private static IEnumerable<string> Names(string page, string label, int part)
        {
            string list = Regex.Match(page, "<span id=\"" + label + "\">(.*?)</span>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(list, "href=\"#\">(.*?) - Updated by: (.*?) - ").Cast<Match>().Select(m => m.Groups[part].Value).ToList();
        }

        /// <summary>The web host, with two news items of an editor in January 2024, one of them since saved by the shell's user (Host.exe).</summary>
        public class WebHost : ContentSiloWebTests.WebHost
        {
            public WebHost() : base(root =>
            {
                File.WriteAllText(Path.Combine(root, "App_Data", "items", "master", "viewer.xml"), News);
                SearchTests.RunHost(root, "save", "/sitecore/content/Home/Articles/Council Vote", "title=Council Vote");
            })
            {
            }

            private const string News = @"<items>
  <item id=""{7E500000-0000-4000-8000-000000000001}"" name=""Old Harbour Notes"" template=""{76B4D6A3-895E-40B1-BA9C-10E7F36D27AB}"" parent=""{24C5FCDD-C195-4179-9600-190315EC78DF}"">
    <field name=""__Created"">20240110T090000</field><field name=""__Created by"">sitecore\editor</field>
    <field name=""__Updated"">20240112T090000</field><field name=""__Updated by"">sitecore\editor</field>
  </item>
  <item id=""{7E500000-0000-4000-8000-000000000002}"" name=""Council Vote"" template=""{76B4D6A3-895E-40B1-BA9C-10E7F36D27AB}"" parent=""{24C5FCDD-C195-4179-9600-190315EC78DF}"">
    <field name=""__Created"">20240111T090000</field><field name=""__Created by"">sitecore\editor</field>
    <field name=""__Updated"">20240120T090000</field><field name=""__Updated by"">sitecore\editor</field>
  </item>
</items>";
        }
    }
}
