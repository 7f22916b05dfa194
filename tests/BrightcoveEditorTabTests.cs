/*
 * Exercises the module's editor tab pages end to end on a web host whose account 1001 talks to a
 * local API server seeded with four videos and two playlists. The host is prepared once for the
 * class. Each test opens a tab by the URL that the host's editor command prints, then reads or
 * posts that tab's form. Posts carry the page's ASP.NET hidden fields and the signed-in editor's
 * cookies unless a test passes its own container. Results are checked in the returned HTML, in the
 * host's items and queue folder, and by reading the server directly; all tests share one fixture,
 * so what one test changes stays for the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Sitecore.Video.Brightcove.Website's editor tabs (all but the preview tab) on the web host against the replacement server, each page opened at
    /// the URL that the content editor gives its item (Host.exe editor), by a signed-in editor.</summary>
    public class BrightcoveEditorTabTests : IClassFixture<BrightcoveEditorTabTests.Tabs>
    {
        /// <summary>
        /// Account item of publisher 1001; its Library holds the Videos and Playlists folders whose
        /// items the tests read.
        /// </summary>
        private const string Account = "/sitecore/media library/Modules/Brightcove Media/Account 1001";
        private const string Library = Account + "/Library";
        /// <summary>
        /// Naming-container prefix of the tab page's server controls; every posted field and button
        /// name is built on it, since ASP.NET WebForms joins container IDs with '$'.
        /// </summary>
        private const string Main = "ctl00$MainContent$";
        private readonly Tabs tabs;

        public BrightcoveEditorTabTests(Tabs tabs)
        {
            this.tabs = tabs;
        }

        [Fact]
        public void AccountTabShowsTheCountsAndQueuesAndProcessesADownloadOfTheLibrary()
        {
            // Tab URLs come from the host's editor output, so every test resolves its page this
            // way before any request.
            string url = tabs.Tab(Account, "Account");
            // The seed's counts of four videos and two playlists, imported when the fixture
            // prepared the host.
            Assert.Contains("Videos: 4<br />Playlists: 2", tabs.Get(url));
            // Renames video 2003 in the server only; the item keeps its old name until a queued
            // download is processed, which the last assertion checks.
            tabs.Write("update_video", new UpdateVideoParameters { WriteToken = Tabs.WriteToken, VideoData = new VideoData { VideoId = 2003, VideoName = "City Lights" } });

            // Clicking Download writes a queue file whose name ends with the action and publisher
            // ID, which the next line looks for.
            Assert.Contains("A new entry as been added to the sync queue.", tabs.Post(url, Main + "btnDownload"));
            Assert.Contains(tabs.Queue(), f => f.EndsWith("DownloadAccountLibrary1001.xml"));
            // Processing consumes that queue file, so it is gone afterwards and the server's new
            // name has reached the item.
            Assert.Contains("The sync queue has been processed.", tabs.Post(url, Main + "btnProcessQueue"));
            Assert.DoesNotContain(tabs.Queue(), f => f.EndsWith("DownloadAccountLibrary1001.xml"));
            Assert.Equal("City Lights", tabs.Field(Library + "/Videos/2003", "Name"));
        }

        [Fact]
        public void SearchSublayoutFindsTheAccountsItemsByTypeAndLetsASignedInEditorDeleteOne()
        {
            // The search controls sit one naming container deeper, inside the tab's sublayout.
            string url = tabs.Tab(Account, "Account"), search = Main + "ctl00$";
            // A search for the text 'market' restricted to the template chosen in the dropdown;
            // the same dictionary is reused later for the delete postback.
            var videos = new Dictionary<string, string> { { search + "ddlTemplateSearch", "{5A2C6142-4BCE-4546-9392-64E25F0CE5CE}" }, { search + "txtQuery", "market" }, { search + "btnSearch", "Search" } };
            // Without the template filter the same text finds two results; a fresh CookieContainer
            // posts as a visitor with no session.
            Assert.Contains("2 results in", tabs.Post(url, null, new Dictionary<string, string> { { search + "txtQuery", "market" }, { search + "btnSearch", "Search" } }, new CookieContainer()));
            string anonymous = tabs.Post(url, null, videos, new CookieContainer());
            // The template filter narrows the two matches to one, and a visitor's result carries
            // no delete button.
            Assert.Contains("1 results in", anonymous);
            Assert.DoesNotContain("btnDelete", anonymous);

            // As the signed-in editor, the row gets a delete button whose confirm prompt names the
            // item, HTML-encoded inside the onclick attribute.
            string found = tabs.Post(url, null, videos);
            Assert.Contains("return confirm(&#39;Are you sure you want to delete &quot;Market Day&quot;?&#39;);", found);
            // Dropping the search button keeps the postback from running a new search; an image
            // button posts its click as .x and .y coordinates, and ctl01 is the repeater's first
            // row.
            videos.Remove(search + "btnSearch");
            videos[search + "rptResult$ctl01$btnDelete.x"] = videos[search + "rptResult$ctl01$btnDelete.y"] = "1";
            // The results page is passed as the source of the hidden fields, so the server
            // rebuilds the repeater with that row and routes the click to it.
            tabs.Post(url, found, videos);

            // The delete removes both the item and the video in the server, which answers 'null'
            // for the missing ID.
            Assert.Null(tabs.Item(Library + "/Videos/2004"));
            Assert.Equal("null", tabs.Read("find_video_by_id&video_id=2004"));
        }

        [Fact]
        public void LibraryTabListsTheQueueFilesAndShowsAShortFileNameWhole()
        {
            // Queue entries are XML files in this folder of the host's root, and the Library tab
            // lists the files it finds there.
            string folder = Path.Combine(tabs.Root, "App_Data", "brightcove");
            // {0} takes the queue action and {1} the item ID.
            string entry = "<BrightcoveQueueItem><Action>{0}</Action><PublisherId>1001</PublisherId><ItemID>{1}</ItemID><DatabaseName>master</DatabaseName></BrightcoveQueueItem>";
            // ItemID holds the item's ID as read from the host's item XML; the page shows 2002 in
            // its place, not the ID.
            File.WriteAllText(Path.Combine(folder, "q1.xml"), string.Format(entry, "DownloadVideo", tabs.Item(Library + "/Videos/2002").Attribute("id").Value));
            // An entry with an empty ItemID and a file name far longer than the short q1.
            File.WriteAllText(Path.Combine(folder, "20250102030405678DownloadAccountLibrary1001.xml"), string.Format(entry, "DownloadAccountLibrary", string.Empty));
            try
            {
                // The Library tab belongs to the folder above all accounts, not to one account.
                string page = tabs.Get(tabs.Tab("/sitecore/media library/Modules/Brightcove Media", "Library"));

                // The name q1 is shown whole, while the longer name is cut to its first 14
                // characters; the empty ItemID gives an empty cell.
                Assert.Contains("<tr><td>q1</td><td>DownloadVideo</td><td>1001</td><td>2002</td></tr>", page);
                Assert.Contains("<tr><td>20250102030405</td><td>DownloadAccountLibrary</td><td>1001</td><td></td></tr>", page);
            }
            finally
            {
                // Deleting both files in finally keeps them out of the queue that other tests
                // process or list.
                File.Delete(Path.Combine(folder, "q1.xml"));
                File.Delete(Path.Combine(folder, "20250102030405678DownloadAccountLibrary1001.xml"));
            }
        }

        /// <summary>
        /// Playlist 3001 got a thumbnail URL in Prepare; 3002 has none.
        /// </summary>
        [Theory]
        [InlineData("3001", "src=\"http://127.0.0.1/images/travel.jpg\"")]
        [InlineData("3002", null)]
        public void PlaylistImagesTabShowsTheThumbnailOrHidesIt(string playlist, string image)
        {
            string page = tabs.Get(tabs.Tab(Library + "/Playlists/" + playlist, "Playlist Images"));

            // One img tag when a thumbnail is expected, none otherwise.
            Assert.Equal(image == null ? 0 : 1, Regex.Matches(page, "<img").Count);
            // With no image expected, '</form>' only checks that the page rendered to its end.
            Assert.Contains(image ?? "</form>", page);
        }

        [Fact]
        public void PlaylistLibraryTabCreatesAPlaylistInTheServiceAndAsItemThenQueuesAndProcessesADownload()
        {
            // The playlist form fields sit under the plPlaylist control.
            string url = tabs.Tab(Library + "/Playlists", "Playlist Library"), form = Main + "plPlaylist$";
            var values = new Dictionary<string, string> { { form + "txtPlaylistName", "Coastline" }, { form + "txtReferenceID", "coast" }, { form + "txtFilterTags", "sea, night" }, { form + "ddlPlaylistType", "ALPHABETICAL" }, { Main + "btnAddPlaylist", "Add Playlist" } };

            // The new playlist's ID is taken from the success message; with no match it is empty
            // and the following read fails.
            string id = Regex.Match(tabs.Post(url, null, values), "New playlist (\\d+) was successfully added to Brightcove.").Groups[1].Value;
            // The server kept the posted fields: the short description copies the name, and 'sea,
            // night' was split at the comma and trimmed into two filter tags.
            Assert.Contains("\"referenceId\":\"coast\",\"name\":\"Coastline\",\"shortDescription\":\"Coastline\",\"playlistType\":\"ALPHABETICAL\",\"filterTags\":[\"sea\",\"night\"]", tabs.Read("find_playlist_by_id&playlist_id=" + id));
            // The playlist also exists as an item named by its new ID.
            Assert.Equal("Coastline", tabs.Field(Library + "/Playlists/" + id, "Name"));

            // A rename in the server alone; the update button queues a download, and processing
            // the queue applies it to the item.
            tabs.Write("update_playlist", new UpdatePlaylistParameters { WriteToken = Tabs.WriteToken, PlaylistData = new PlaylistData { PlaylistId = long.Parse(id), PlaylistName = "Coastal Walks" } });
            Assert.Contains("Update queued.", tabs.Post(url, Main + "btnUpdatePlaylists"));
            Assert.Contains("Queue processed.", tabs.Post(url, Main + "btnProcessQueue"));
            Assert.Equal("Coastal Walks", tabs.Field(Library + "/Playlists/" + id, "Name"));
        }

        [Fact]
        public void PlaylistTabShowsItsIdVideoCountAndAccountAndQueuesADownloadOfThePlaylists()
        {
            string url = tabs.Tab(Library + "/Playlists/3001", "Playlist");

            // Seed values: playlist 3001 lists two videos, 2001 and 2002, and belongs to account
            // 1001.
            Assert.Contains("Playlist ID: 3001<br />Videos: 2<br />Account: 1001", tabs.Get(url));
            // Update on the Playlist tab queues a file named for the DownloadPlaylistLibrary
            // action and publisher 1001.
            Assert.Contains("Update queued.", tabs.Post(url, Main + "btnUpdate"));
            Assert.Contains(tabs.Queue(), f => f.EndsWith("DownloadPlaylistLibrary1001.xml"));
        }

        [Fact]
        public void VideoImagesTabUploadsAThumbnailImageToTheService()
        {
            string url = tabs.Tab(Library + "/Videos/2002", "Video Images");
            // 'on' is the value a checked checkbox posts, and THUMBNAIL picks the image type.
            var values = new Dictionary<string, string> { { Main + "iaAdd$ddlType", "THUMBNAIL" }, { Main + "iaAdd$cbResize", "on" }, { Main + "btnAddImage", "Add Image" } };

            // The file part carries the body 'pass.png content', which Post writes for any file it
            // sends.
            Assert.Contains("The image has been uploaded to Brightcove.", tabs.Post(url, null, values, null, Main + "iaAdd$fuImage=pass.png"));

            // The server's record of video 2002 now has a thumbnail URL, and downloading it
            // returns the same text that was uploaded.
            string thumbnail = Regex.Match(tabs.Read("find_video_by_id&video_id=2002"), "\"thumbnailURL\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal("pass.png content", new WebClient().DownloadString(thumbnail));
        }

        [Fact]
        public void VideoLibraryTabUploadsOneVideoWithItsFields()
        {
            // The single-video upload fields sit under the uvVideo control.
            string url = tabs.Tab(Library + "/Videos", "Video Library"), form = Main + "uvVideo$";
            var values = new Dictionary<string, string> { { form + "txtVideoName", "Lighthouse" }, { form + "txtReferenceID", "lighthouse" }, { form + "txtShortDescription", "The light." }, { form + "txtLongDescription", "The light at night." }, { form + "txtTags", "sea, light" }, { form + "ddlEconomics", "AD_SUPPORTED" }, { Main + "btnAddVideo", "Add Video" } };

            // The video file goes in the fuVideo part, and the new ID is read from the success
            // message.
            string id = Regex.Match(tabs.Post(url, null, values, null, form + "fuVideo=lighthouse.mp4"), "New video (\\d+) was successfully added to Brightcove.").Groups[1].Value;

            // The server got every field, with the tags split at the comma and trimmed and the
            // state set to ACTIVE.
            Assert.Contains("\"name\":\"Lighthouse\",\"referenceId\":\"lighthouse\",\"shortDescription\":\"The light.\",\"longDescription\":\"The light at night.\",\"itemState\":\"ACTIVE\",\"tags\":[\"sea\",\"light\"],\"economics\":\"AD_SUPPORTED\"", tabs.Read("find_video_by_id&video_id=" + id));
            Assert.Equal("Lighthouse", tabs.Field(Library + "/Videos/" + id, "Name"));
        }

        [Fact]
        public void VideoLibraryTabUploadsSeveralFilesAtOnceReportsAMissingFileAndQueuesAnUpdate()
        {
            string url = tabs.Tab(Library + "/Videos", "Video Library");

            // Two file parts under one field name add two videos in a single post.
            Assert.Contains("2 new videos were successfully added to Brightcove.", tabs.Post(url, null, new Dictionary<string, string> { { Main + "btnAddMultipleVideos", "Add Videos" } }, null, Main + "ruUploadMultipleVideos=dunes.mp4", Main + "ruUploadMultipleVideos=cliffs.mp4"));
            // A single-video post without a file part is refused with an error message.
            Assert.Contains("Unable to add video.", tabs.Post(url, null, new Dictionary<string, string> { { Main + "uvVideo$txtVideoName", "No file" }, { Main + "btnAddVideo", "Add Video" } }));
            // Update queues a ForceContent file for the publisher, which is checked after the
            // server read.
            Assert.Contains("Update queued.", tabs.Post(url, Main + "btnUpdate"));

            string videos = tabs.Read("find_all_videos");
            // The multi-file uploads are named after their file names, and the refused video never
            // reached the server.
            Assert.True(videos.Contains("\"name\":\"dunes.mp4\"") && videos.Contains("\"name\":\"cliffs.mp4\"") && !videos.Contains("No file"));
            Assert.Contains(tabs.Queue(), f => f.EndsWith("ForceContent1001.xml"));
        }

        [Fact]
        public void VideoTabShowsTheDetailsAndTheLiveUploadStatusAndQueuesADownload()
        {
            string url = tabs.Tab(Library + "/Videos/2001", "Video");

            string page = tabs.Get(url);
            Assert.Contains("<td>Video ID:</td><td>2001</td>", page);
            // PROCESSING comes from the seed and is read from the server when the page renders.
            Assert.Contains("<td>Upload Status:</td><td>PROCESSING</td>", page);
            // The seed length of 3725000 ms is 3725 s, that is 62 min 5 s, shown as 1:02:05.
            Assert.Contains("<td>Length:</td><td>1:02:05</td>", page);
            Assert.Contains("<td>Plays:</td><td>120</td>", page);
            // The Video tab's update queues a file for the DownloadVideo action, recognised by the
            // end of its name.
            Assert.Contains("Update queued.", tabs.Post(url, Main + "btnUpdate"));
            Assert.Contains(tabs.Queue(), f => f.EndsWith("DownloadVideo1001.xml"));
        }

        /// <summary>The replacement server, and the web host whose account 1001 points at it, its library imported by the
        /// sync agents, playlist 3001 given a thumbnail and the index rebuilt (Host.exe); an editor signed in.</summary>
        public class Tabs : ContentSiloWebTests.WebHost, IDisposable
        {
            /// <summary>
            /// The server accepts writes that carry this token, and the tests put it into each
            /// Write.
            /// </summary>
            public const string WriteToken = "write-token-1001";

            /// <summary>
            /// Seed of the server; the counts and values the tab tests assert come from it.
            /// </summary>
            private const string Seed = @"{ ""accountId"": 1001, ""videos"": [
                { ""id"": 2001, ""name"": ""Harbour"", ""length"": 3725000, ""playsTotal"": 120, ""uploadStatus"": ""PROCESSING"" },
                { ""id"": 2002, ""name"": ""Pass"", ""tags"": [""snow""] }, { ""id"": 2003, ""name"": ""Lights"" }, { ""id"": 2004, ""name"": ""Market Day"", ""tags"": [""market""] } ],
              ""playlists"": [ { ""id"": 3001, ""name"": ""Travel"", ""videoIds"": [2001, 2002] }, { ""id"": 3002, ""name"": ""After Dark"", ""videoIds"": [2003] } ] }";

            /// <summary>
            /// Include config pointing account 1001's read and write URLs at the server;
            /// string.Format puts the port in for {0}.
            /// </summary>
            private const string Config = @"<configuration><sitecore><sc.variable name=""brightcoveAccounts""><account>
  <variable name=""readUrl"" value=""http://127.0.0.1:{0}/services/library"" /><variable name=""writeUrl"" value=""http://127.0.0.1:{0}/services/post"" />
</account></sc.variable></sitecore></configuration>";

            /// <summary>
            /// Kept for Read, Write and Dispose, which all need the server or its port.
            /// </summary>
            private readonly BrightcoveApi.ApiServer server;
            private readonly int port;
            /// <summary>
            /// Cookie container of the signed-in editor, used by default for page requests.
            /// </summary>
            private readonly CookieContainer editor = new CookieContainer();

            /// <summary>
            /// Constructor chain: the free port is picked once and handed both to Serve and to the
            /// Prepare delegate given to the base class.
            /// </summary>
            public Tabs() : this(FreePort())
            {
            }

            private Tabs(int port) : this(port, Serve(port))
            {
            }

            /// <summary>
            /// Serve runs as an argument of the previous constructor's initializer, so the server
            /// is already listening when the base constructor starts.
            /// </summary>
            private Tabs(int port, BrightcoveApi.ApiServer server) : base(root => Prepare(root, port))
            {
                this.port = port;
                this.server = server;
                // Signs the editor in through the login form; the session cookies land in the
                // editor container for later requests.
                Post("/sitecore/login/?ReturnUrl=%2f", null, new Dictionary<string, string> { { "UserName", "sitecore\\admin" }, { "Password", "admin" }, { "SignInButton", "Sign in" } });
            }

            /// <summary>The URL of the item's tab of that header, as the content editor opens it.</summary>
            public string Tab(string path, string header)
            {
                // The editor command prints lines 'tab: HEADER URL'; with Multiline, $ matches
                // before the newline, so the carriage return of a CRLF line stays in the group and
                // is trimmed. No match gives an empty URL, which is the site root.
                return Regex.Match(SearchTests.RunHost(Root, "editor", path), "^tab: " + header + " (.+)$", RegexOptions.Multiline).Groups[1].Value.TrimEnd('\r');
            }

            public string Get(string url)
            {
                // A GET as the signed-in editor.
                return Send(url, null, null, editor);
            }

            /// <summary>A click of the button on the page at the URL.</summary>
            public string Post(string url, string button)
            {
                // Posting the button's name with any value triggers its click; the page is fetched
                // first for its hidden fields.
                return Post(url, null, new Dictionary<string, string> { { button, "x" } });
            }

            /// <summary>Posts the form of the page (from, else the page at the URL) with the values and files (NAME=FILENAME,
            /// the file holding "FILENAME content"), as the editor unless other cookies are given.</summary>
            public string Post(string url, string from, Dictionary<string, string> values, CookieContainer cookies = null, params string[] files)
            {
                // Null cookies mean the editor's session.
                cookies = cookies ?? editor;
                // The values are copied so the hidden fields added next leave the caller's
                // dictionary unchanged.
                var fields = new Dictionary<string, string>(values);
                // Hidden fields whose names start with __, such as view state and event
                // validation, come from the given page or else a fresh GET, and overwrite any
                // value of the same name.
                foreach (Match hidden in Regex.Matches(from ?? Send(url, null, null, cookies), "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                    fields[hidden.Groups[1].Value] = hidden.Groups[2].Value;
                // A random GUID without dashes serves as the multipart boundary.
                string boundary = Guid.NewGuid().ToString("N");
                var body = new StringBuilder();
                foreach (var field in fields)
                    body.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, field.Key, field.Value);
                // Each file is NAME=FILENAME, and its part holds the text 'FILENAME content'.
                foreach (string file in files)
                    body.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: application/octet-stream\r\n\r\n{2} content\r\n", boundary, file.Split('=')[0], file.Split('=')[1]);
                // The closing boundary ends the body.
                body.AppendFormat("--{0}--\r\n", boundary);
                return Send(url, Encoding.UTF8.GetBytes(body.ToString()), "multipart/form-data; boundary=" + boundary, cookies);
            }

            public XElement Item(string path)
            {
                // Rebuilds each item element's path from the name attributes of it and its item
                // ancestors, root first; returns null if no item has the path and throws if two
                // have it.
                return Items().SingleOrDefault(e => string.Concat(e.AncestorsAndSelf("item").Reverse().Select(a => "/" + (string)a.Attribute("name"))) == path);
            }

            public string Field(string path, string name)
            {
                // The field's text; throws if the item or the field is missing.
                return Item(path).Elements("field").Single(f => (string)f.Attribute("name") == name).Value;
            }

            public string[] Queue()
            {
                // Full paths of the queue files, so tests match them by the end of the name.
                return Directory.GetFiles(Path.Combine(Root, "App_Data", "brightcove"));
            }

            /// <summary>A read of the service: COMMAND&amp;PARAMETERS.</summary>
            public string Read(string command)
            {
                // The command is inserted raw, so extra parameters can follow it after &.
                return new WebClient().DownloadString("http://127.0.0.1:" + port + "/services/library?token=read-token-1001&command=" + command);
            }

            public void Write(string method, BaseParametersForPost parameters)
            {
                // A write straight to the server's post endpoint; a null error message means the
                // server accepted it.
                Assert.Null(new RequestHelper().DoPost("http://127.0.0.1:" + port + "/services/post", new RpcPostData { Method = method, Parameters = parameters }).Error.Message);
            }

            /// <summary>
            /// Hides the base Dispose; because Tabs lists IDisposable again, a call through the
            /// interface, as xUnit makes it, reaches this method. The host is disposed before the
            /// server.
            /// </summary>
            public new void Dispose()
            {
                base.Dispose();
                server.Dispose();
            }

            private string Send(string url, byte[] body, string contentType, CookieContainer cookies)
            {
                // Request URLs are relative to the host's base URL.
                var request = (HttpWebRequest)WebRequest.Create(BaseUrl + url);
                request.CookieContainer = cookies;
                // With no body the request stays a GET.
                if (body != null)
                {
                    request.Method = "POST";
                    request.ContentType = contentType;
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                }
                WebResponse response;
                try
                {
                    // Error status codes throw a WebException; its response is read anyway, so
                    // tests get the error page's text.
                    response = request.GetResponse();
                }
                catch (WebException e)
                {
                    response = e.Response;
                }
                using (response)
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }

            private static int FreePort()
            {
                // Binding port 0 lets the system pick a free loopback port, and the listener is
                // stopped so the server can bind it.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int free = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return free;
            }

            private static BrightcoveApi.ApiServer Serve(int port)
            {
                WebRoot.Use();
                // The seed goes to a temporary file that the server reads.
                string seed = Path.GetTempFileName();
                File.WriteAllText(seed, Seed);
                var server = new BrightcoveApi.ApiServer(port, "read-token-1001", WriteToken, seed);
                server.Start();
                return server;
            }

            private static void Prepare(string root, int port)
            {
                // Writes Z.BrightcoveTabs.config into App_Config/Include with the port filled in.
                File.WriteAllText(Path.Combine(root, "App_Config", "Include", "Z.BrightcoveTabs.config"), string.Format(Config, port));
                // The update agent queues the library update and the queue agent then imports the
                // items, so this order matters.
                SearchTests.RunHost(root, "agent", "UpdateAgent");
                SearchTests.RunHost(root, "agent", "ProcessQueueAgent");
                // Gives playlist 3001 a thumbnail URL for the Playlist Images test.
                SearchTests.RunHost(root, "save", Library + "/Playlists/3001", "Thumbnail URL=http://127.0.0.1/images/travel.jpg");
                // Rebuilt last, so the index holds every item imported and saved above for the
                // search sublayout to query.
                SearchTests.RunHost(root, "rebuild", "brightcove");
            }
        }
    }
}
