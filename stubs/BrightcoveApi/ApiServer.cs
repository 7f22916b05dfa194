// Stand-in for the video service's read/write JSON API that Sitecore.Video.Brightcove calls. Videos, playlists and images are
// kept in memory, seeded from a JSON file ({"accountId": N, "videos": [...], "playlists": [...]}, dates in
// milliseconds since 1970).
// Reads: GET /services/library?command=...&token=READ_TOKEN: find_all_videos and find_all_playlists page
// by page_size (100 when 0 or more) and page_number (from 0), videos sorted by sort_by and sort_order;
// find_video_by_id and find_playlist_by_id answer the bare object (null when there is none). video_fields
// and playlist_fields (comma lists, any case) pick the fields; a playlist holds its videos.
// Writes: multipart POST /services/post with a "json" part {"method", "params"} (params.token =
// WRITE_TOKEN) and, for create_video and add_image, a "file" part. A write answers {"result": ...,
// "error": null, "id": null}, or an error object {"name", "message", "code"} in place of null; so does a
// read that fails. New objects get the next free ID; an update that changes a video stamps its
// lastModifiedDate; images are served at GET /images/ID.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrightcoveApi
{
    public class ApiServer : IDisposable
    {
        private static readonly string[] WritableVideoFields =
        {
            "name", "shortDescription", "longDescription", "referenceId", "linkURL", "linkText", "tags", "economics",
            "itemState", "customFields", "adKeys", "geoRestricted", "geoFilteredCountries", "geoFilterExclude", "cuePoints"
        };

        private static readonly string[] WritablePlaylistFields =
        {
            "name", "shortDescription", "referenceId", "videoIds", "playlistType", "filterTags", "tagInclusionRule"
        };

        private static readonly Dictionary<string, string> SortFields = new Dictionary<string, string>
        {
            { "PUBLISH_DATE", "publishedDate" }, { "CREATION_DATE", "creationDate" }, { "MODIFIED_DATE", "lastModifiedDate" },
            { "PLAYS_TOTAL", "playsTotal" }, { "PLAYS_TRAILING_WEEK", "playsTrailingWeek" }
        };

        private readonly HttpListener listener = new HttpListener();
        private readonly string readToken;
        private readonly string writeToken;
        private readonly JToken accountId;
        private readonly List<JObject> videos = new List<JObject>();
        private readonly List<JObject> playlists = new List<JObject>();
        private readonly Dictionary<long, byte[]> images = new Dictionary<long, byte[]>();
        private long lastId;

        public ApiServer(int port, string readToken, string writeToken, string seedFile)
        {
            this.readToken = readToken;
            this.writeToken = writeToken;
            if (seedFile != null)
            {
                JObject seed = JObject.Parse(File.ReadAllText(seedFile));
                accountId = seed["accountId"];
                videos.AddRange((seed["videos"] ?? new JArray()).Cast<JObject>());
                playlists.AddRange((seed["playlists"] ?? new JArray()).Cast<JObject>());
                foreach (JObject seeded in videos.Concat(playlists).Where(o => o["accountId"] == null))
                    seeded["accountId"] = accountId;
                lastId = videos.Concat(playlists).Select(o => (long)o["id"]).DefaultIfEmpty(0).Max();
            }
            // Listens only on the loopback address over plain HTTP at the given port, whereas the
            // real service is reached at its own remote host.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    lock (videos)
                        Handle(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private class ApiException : Exception
        {
            public ApiException(string name, string message, int code) : base(message)
            {
                Name = name;
                Code = code;
            }

            public string Name { get; private set; }

            public int Code { get; private set; }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            try
            {
                if (request.HttpMethod == "GET" && path == "/services/library")
                    Write(context, "application/json", Encoding.UTF8.GetBytes(Read(request.QueryString).ToString(Formatting.None)));
                else if (request.HttpMethod == "POST" && path == "/services/post")
                    Write(context, "application/json", Encoding.UTF8.GetBytes(Answer(Post(request), null)));
                else if (request.HttpMethod == "GET" && path.StartsWith("/images/") && images.ContainsKey(ParseId(path.Substring(8))))
                    Write(context, "application/octet-stream", images[ParseId(path.Substring(8))]);
                else
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            }
            catch (ApiException e)
            {
                Write(context, "application/json", Encoding.UTF8.GetBytes(Answer(null, e)));
            }
            catch (Exception e)
            {
                Write(context, "application/json", Encoding.UTF8.GetBytes(Answer(null, new ApiException("UnknownServerError", e.Message, 100))));
            }
        }

        private static void Write(HttpListenerContext context, string contentType, byte[] body)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>The answer of a write, and of a read that fails: the error is written "error": null when there is none.</summary>
        private static string Answer(JToken result, ApiException error)
        {
            string errorJson = error == null ? "null" : new JObject { { "name", error.Name }, { "message", error.Message }, { "code", error.Code } }.ToString(Formatting.None);
            return "{\"result\": " + (result ?? JValue.CreateNull()).ToString(Formatting.None) + ", \"error\": " + errorJson + ", \"id\": null}";
        }

        private JToken Read(NameValueCollection query)
        {
            if (query["token"] != readToken)
                throw new ApiException("InvalidTokenError", "The read token is not valid.", 210);
            switch (query["command"])
            {
                case "find_all_videos":
                    return Page(Sort(videos, query["sort_by"], query["sort_order"]), query, v => Pick(v, query["video_fields"]));
                case "find_video_by_id":
                    return (JToken)Pick(Find(videos, "id", query["video_id"]), query["video_fields"]) ?? JValue.CreateNull();
                case "find_all_playlists":
                    return Page(playlists, query, p => PlaylistOut(p, query));
                case "find_playlist_by_id":
                    return (JToken)PlaylistOut(Find(playlists, "id", query["playlist_id"]), query) ?? JValue.CreateNull();
            }
            throw new ApiException("UnknownCommandError", "Unknown command: " + query["command"], 101);
        }

        private static JObject Page(IEnumerable<JObject> list, NameValueCollection query, Func<JObject, JObject> output)
        {
            int size, number;
            if (!int.TryParse(query["page_size"], out size) || size <= 0 || size > 100)
                size = 100;
            if (!int.TryParse(query["page_number"], out number) || number < 0)
                number = 0;
            List<JObject> all = list.ToList();
            return new JObject
            {
                { "items", new JArray(all.Skip(number * size).Take(size).Select(output)) },
                { "page_number", number },
                { "page_size", size },
                { "total_count", string.Equals(query["get_item_count"], "true", StringComparison.OrdinalIgnoreCase) ? all.Count : -1 }
            };
        }

        private static IEnumerable<JObject> Sort(IEnumerable<JObject> list, string sortBy, string sortOrder)
        {
            string field;
            if (sortBy == null || !SortFields.TryGetValue(sortBy, out field))
                field = "publishedDate";
            var sorted = list.OrderBy(o => o[field] == null ? 0 : (double)o[field]).ThenBy(o => (long)o["id"]);
            return sortOrder == "DESC" ? sorted.Reverse() : sorted;
        }

        /// <summary>The named fields of an object (any case; all when none are named), always with its id.</summary>
        private static JObject Pick(JObject source, string fields)
        {
            if (source == null)
                return null;
            if (string.IsNullOrEmpty(fields))
                return (JObject)source.DeepClone();
            var names = new HashSet<string>(fields.Split(',').Select(f => f.Trim()), StringComparer.OrdinalIgnoreCase) { "id" };
            return new JObject(source.Properties().Where(p => names.Contains(p.Name)).Select(p => new JProperty(p.Name, p.Value.DeepClone())));
        }

        private JObject PlaylistOut(JObject playlist, NameValueCollection query)
        {
            if (playlist == null)
                return null;
            var output = (JObject)playlist.DeepClone();
            output["videos"] = new JArray(VideoIds(playlist).Select(id => Find(videos, "id", id.ToString())).Where(v => v != null).Select(v => Pick(v, query["video_fields"])));
            return Pick(output, query["playlist_fields"]);
        }

        private static IEnumerable<long> VideoIds(JObject playlist)
        {
            return (playlist["videoIds"] ?? new JArray()).Select(id => (long)id);
        }

        private static JObject Find(IEnumerable<JObject> list, string key, string value)
        {
            return value == null ? null : list.FirstOrDefault(o => o[key] != null && o[key].Type != JTokenType.Null && (string)o[key] == value);
        }

        private static long ParseId(string value)
        {
            long id;
            return long.TryParse(value, out id) ? id : -1;
        }

        private static long Now
        {
            get { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }
        }

        private JToken Post(HttpListenerRequest request)
        {
            Dictionary<string, byte[]> parts = ReadParts(request);
            if (!parts.ContainsKey("json"))
                throw new ApiException("MissingJsonError", "The request has no json part.", 102);
            JObject json = JObject.Parse(Encoding.UTF8.GetString(parts["json"]));
            var parameters = json["params"] as JObject ?? new JObject();
            if ((string)parameters["token"] != writeToken)
                throw new ApiException("InvalidTokenError", "The write token is not valid.", 210);
            byte[] file;
            parts.TryGetValue("file", out file);
            switch ((string)json["method"])
            {
                case "create_video":
                    return CreateVideo(Required(parameters, "video"), file);
                case "update_video":
                    return Update(Required(parameters, "video"), videos, WritableVideoFields, "video");
                case "delete_video":
                    JObject video = Existing(videos, parameters, "video_id", "reference_id", "video");
                    videos.Remove(video);
                    foreach (JObject playlist in playlists)
                        playlist["videoIds"] = new JArray(VideoIds(playlist).Where(id => id != (long)video["id"]));
                    return null;
                case "get_upload_status":
                    JObject uploaded = Existing(videos, parameters, "video_id", "reference_id", "video");
                    // A video created here has no uploadStatus, so this answers COMPLETE at once.
                    // The real service reports the upload's progress, such as UPLOADING or
                    // PROCESSING, until it finishes.
                    return (string)uploaded["uploadStatus"] ?? "COMPLETE";
                case "create_playlist":
                    return CreatePlaylist(Required(parameters, "playlist"));
                case "update_playlist":
                    JObject changes = Required(parameters, "playlist");
                    CheckVideos(changes);
                    return Update(changes, playlists, WritablePlaylistFields, "playlist");
                case "delete_playlist":
                    playlists.Remove(Existing(playlists, parameters, "playlist_id", "reference_id", "playlist"));
                    return null;
                case "add_image":
                    return AddImage(Required(parameters, "image"), Existing(videos, parameters, "video_id", "video_reference_id", "video"), file, request.Url);
            }
            throw new ApiException("UnknownMethodError", "Unknown method: " + json["method"], 101);
        }

        private JToken CreateVideo(JObject video, byte[] file)
        {
            // The file part is only checked for presence and its bytes are then dropped, whereas
            // the real service takes in and processes the uploaded video.
            if (file == null)
                throw new ApiException("MissingFileError", "create_video needs a file part.", 102);
            if (string.IsNullOrEmpty((string)video["name"]))
                throw new ApiException("MissingFieldError", "A video needs a name.", 211);
            long id = ++lastId, now = Now;
            video["id"] = id;
            video["accountId"] = accountId;
            video["creationDate"] = video["publishedDate"] = video["lastModifiedDate"] = now;
            video["itemState"] = video["itemState"] ?? "ACTIVE";
            video["playsTotal"] = video["playsTrailingWeek"] = 0;
            videos.Add(video);
            return id;
        }

        private JToken CreatePlaylist(JObject playlist)
        {
            if (string.IsNullOrEmpty((string)playlist["name"]))
                throw new ApiException("MissingFieldError", "A playlist needs a name.", 211);
            CheckVideos(playlist);
            long id = ++lastId;
            playlist["id"] = id;
            playlist["accountId"] = accountId;
            playlist["playlistType"] = playlist["playlistType"] ?? "EXPLICIT";
            playlist["videoIds"] = playlist["videoIds"] ?? new JArray();
            playlists.Add(playlist);
            return id;
        }

        private JToken AddImage(JObject image, JObject video, byte[] file, Uri url)
        {
            if (file == null && string.IsNullOrEmpty((string)image["remoteUrl"]))
                throw new ApiException("MissingFileError", "add_image needs a file part or a remoteUrl.", 102);
            long id = ++lastId;
            image["id"] = id;
            if (file != null)
            {
                images[id] = file;
                image["remoteUrl"] = url.GetLeftPart(UriPartial.Authority) + "/images/" + id;
            }
            string type = (string)image["type"];
            if (type == "THUMBNAIL")
                video["thumbnailURL"] = image["remoteUrl"];
            else if (type == "VIDEO_STILL")
                video["videoStillURL"] = image["remoteUrl"];
            video["lastModifiedDate"] = Now;
            return image;
        }

        private static JToken Update(JObject changes, List<JObject> list, string[] writable, string kind)
        {
            JObject target = Find(list, "id", (string)changes["id"]);
            if (target == null)
                throw new ApiException("NotFoundError", "No " + kind + " with id " + changes["id"] + ".", 304);
            bool changed = false;
            foreach (JProperty property in changes.Properties().Where(p => writable.Contains(p.Name) && !JToken.DeepEquals(p.Value, target[p.Name])))
            {
                target[property.Name] = property.Value.DeepClone();
                changed = true;
            }
            if (changed && kind == "video")
                target["lastModifiedDate"] = Now;
            return target.DeepClone();
        }

        private void CheckVideos(JObject playlist)
        {
            foreach (JToken id in playlist["videoIds"] ?? new JArray())
            {
                if (Find(videos, "id", (string)id) == null)
                    throw new ApiException("NotFoundError", "No video with id " + id + ".", 304);
            }
        }

        private static JObject Required(JObject parameters, string name)
        {
            var value = parameters[name] as JObject;
            if (value == null)
                throw new ApiException("MissingFieldError", "The parameter " + name + " is missing.", 211);
            return value;
        }

        /// <summary>The object named by its id or its reference id.</summary>
        private static JObject Existing(List<JObject> list, JObject parameters, string idName, string referenceName, string kind)
        {
            JObject found = Find(list, "id", (string)parameters[idName]) ?? Find(list, "referenceId", (string)parameters[referenceName]);
            if (found == null)
                throw new ApiException("NotFoundError", "No " + kind + " with id " + parameters[idName] + ".", 304);
            return found;
        }

        /// <summary>The parts of a multipart/form-data body by their names.</summary>
        private static Dictionary<string, byte[]> ReadParts(HttpListenerRequest request)
        {
            var parts = new Dictionary<string, byte[]>();
            string contentType = request.ContentType ?? string.Empty;
            int index = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (index < 0)
                return parts;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + contentType.Substring(index + 9).Trim('"', ' '));
            byte[] body;
            using (var stream = new MemoryStream())
            {
                request.InputStream.CopyTo(stream);
                body = stream.ToArray();
            }
            var starts = new List<int>();
            for (int i = IndexOf(body, delimiter, 0); i >= 0; i = IndexOf(body, delimiter, i + delimiter.Length))
                starts.Add(i);
            for (int n = 0; n + 1 < starts.Count; n++)
            {
                int start = starts[n] + delimiter.Length + 2, end = starts[n + 1] - 2;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headerEnd < 0 || headerEnd > end)
                    continue;
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                int nameAt = headers.IndexOf("name=\"", StringComparison.Ordinal);
                if (nameAt < 0)
                    continue;
                string name = headers.Substring(nameAt + 6, headers.IndexOf('"', nameAt + 6) - nameAt - 6);
                parts[name] = body.Skip(headerEnd + 4).Take(end - headerEnd - 4).ToArray();
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] value, int from)
        {
            for (int i = from; i <= data.Length - value.Length; i++)
            {
                int j = 0;
                while (j < value.Length && data[i + j] == value[j])
                    j++;
                if (j == value.Length)
                    return i;
            }
            return -1;
        }
    }
}
