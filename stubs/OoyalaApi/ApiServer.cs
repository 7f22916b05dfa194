// Stand-in for the video service's signed REST API (v2) that Sitecore.Ooyala.Provider calls: assets (videos, channels
// with their lineups, metadata, labels, players of assets, generated preview images, uploads in
// pieces), labels (a tree by parent) and players, kept in memory and seeded from a JSON file. Every
// request is checked as Sitecore.Ooyala.Provider signs it: 401 for an unknown api_key, 400 for a wrong signature. Lists
// are paged by "limit" (20 by default, 500 at most) and "page_token", with "next_page" while more remain.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OoyalaApi
{
    /// <summary>
    /// Serves an in-memory imitation of the video service's v2 REST API on a local HttpListener.
    /// One background thread takes each request in turn and handles it under a lock on the asset
    /// list. It checks the api_key and signature, then passes the request, by its second path
    /// segment, to the assets, labels or players handler, which reads and changes the shared lists
    /// and answers with JSON. Unlike the real service, nothing outlives the process. The expires
    /// parameter that signed requests carry is signed over like any other parameter but never
    /// compared with the clock, so an expired request is still accepted.
    /// </summary>
    public class ApiServer : IDisposable
    {
        private static readonly string[] Statuses = { "uploading", "processing", "paused", "live", "failed" };

        private readonly HttpListener listener = new HttpListener();
        private readonly string apiKey;
        private readonly string apiSecret;
        private readonly List<Asset> assets = new List<Asset>();
        private readonly List<JObject> labels = new List<JObject>();
        private readonly List<JObject> players = new List<JObject>();

        public ApiServer(int port, string apiKey, string apiSecret, string seedFile)
        {
            this.apiKey = apiKey;
            this.apiSecret = apiSecret;
            if (seedFile != null)
                Seed(Parse(File.ReadAllText(seedFile)));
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
                    lock (assets)
                        Handle(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private class Asset
        {
            public JObject Data;
            public List<string> Labels = new List<string>();
            public List<string> Lineup = new List<string>();
            public JObject Metadata = new JObject();
            public string PlayerId;
            public JArray PreviewImages = new JArray();
            public byte[][] Pieces;
            public long FileSize;
        }

        private class ApiException : Exception
        {
            public ApiException(int status, string message) : base(message)
            {
                Status = status;
            }

            public int Status { get; private set; }
        }

        private void Seed(JObject seed)
        {
            foreach (JObject label in (JArray)seed["labels"] ?? new JArray())
                labels.Add(new JObject { { "id", label["id"] }, { "name", label["name"] }, { "parent_id", label["parent_id"] } });
            foreach (JObject player in (JArray)seed["players"] ?? new JArray())
                players.Add(Merge(NewPlayer((string)player["name"]), player));
            foreach (JObject data in (JArray)seed["assets"] ?? new JArray())
            {
                var extras = new JObject();
                foreach (string name in new[] { "labels", "lineup", "metadata", "generated_preview_images", "player_id" }.Where(n => data[n] != null))
                {
                    extras[name] = data[name];
                    data.Remove(name);
                }
                Asset asset = NewAsset(data);
                asset.Labels = ((JArray)extras["labels"] ?? new JArray()).Select(id => (string)id).ToList();
                asset.Lineup = ((JArray)extras["lineup"] ?? new JArray()).Select(id => (string)id).ToList();
                asset.Metadata = (JObject)extras["metadata"] ?? new JObject();
                asset.PreviewImages = (JArray)extras["generated_preview_images"] ?? new JArray();
                asset.PlayerId = (string)extras["player_id"];
                assets.Add(asset);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            string response;
            try
            {
                string[] url = context.Request.RawUrl.Split(new[] { '?' }, 2);
                string path = url[0];
                NameValueCollection query = HttpUtility.ParseQueryString(url.Length > 1 ? url[1] : string.Empty);
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                string[] parts = path.Trim('/').Split('/');
                // The pieces of an upload are file data, which the client does not sign.
                bool piece = parts.Length == 5 && parts[3] == "uploads";
                Authenticate(context.Request.HttpMethod, path, query, piece ? string.Empty : body);
                if (parts.Length < 2 || parts[0] != "v2")
                    throw new ApiException(404, "No such resource: " + path);
                JToken result;
                switch (parts[1])
                {
                    case "assets":
                        result = Assets(context.Request.HttpMethod, parts, query, body);
                        break;
                    case "labels":
                        result = Labels(context.Request.HttpMethod, parts, query, body);
                        break;
                    case "players":
                        result = Players(context.Request.HttpMethod, parts, query, body);
                        break;
                    default:
                        throw new ApiException(404, "No such resource: " + path);
                }
                response = result == null ? string.Empty : result.ToString(Formatting.None);
            }
            catch (ApiException e)
            {
                status = e.Status;
                response = new JObject { { "message", e.Message } }.ToString(Formatting.None);
            }
            catch (JsonException e)
            {
                status = 400;
                response = new JObject { { "message", e.Message } }.ToString(Formatting.None);
            }
            catch (Exception e)
            {
                status = 500;
                response = new JObject { { "message", e.Message } }.ToString(Formatting.None);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(response);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The signature is SHA-256 over the secret, the method, the path, each parameter but the
        /// signature as key=value in key order, and the body; base64 without its padding, 43 characters.
        /// </summary>
        private void Authenticate(string method, string path, NameValueCollection query, string body)
        {
            if (query["api_key"] != apiKey)
                throw new ApiException(401, "Unknown api_key");
            var text = new StringBuilder(apiSecret + method + path);
            foreach (string key in query.AllKeys.Where(k => k != "signature").OrderBy(k => k))
                text.Append(key + "=" + query[key]);
            text.Append(body);
            string signature;
            using (var sha = SHA256.Create())
                signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()))).TrimEnd('=');
            if (query["signature"] != signature.Substring(0, 43))
                throw new ApiException(400, "Invalid signature");
        }

        private JToken Assets(string method, string[] parts, NameValueCollection query, string body)
        {
            if (parts.Length == 2)
            {
                if (method == "GET")
                    return Page("/v2/assets", assets.Select(a => Show(a, query["include"] == "labels")), query);
                if (method == "POST")
                {
                    JObject data = Parse(body);
                    Asset created = NewAsset(new JObject { { "asset_type", data["asset_type"] }, { "name", data["name"] }, { "description", data["description"] } });
                    if ((string)created.Data["asset_type"] == "video")
                    {
                        created.Data["status"] = "uploading";
                        created.Data["original_file_name"] = data["file_name"];
                        created.FileSize = (long)data["file_size"];
                        long chunk = (long)data["chunk_size"];
                        created.Pieces = new byte[(created.FileSize + chunk - 1) / chunk][];
                    }
                    assets.Add(created);
                    return Show(created, false);
                }
                throw new ApiException(404, "No such resource");
            }
            Asset asset = assets.FirstOrDefault(a => (string)a.Data["embed_code"] == parts[2]);
            if (asset == null)
                throw new ApiException(404, "No asset " + parts[2]);
            string action = method + " " + (parts.Length > 3 ? parts[3] : string.Empty) + (parts.Length > 4 ? "/*" : string.Empty);
            switch (action)
            {
                case "GET ":
                    return Show(asset, false);
                case "PATCH ":
                    JObject changes = Parse(body);
                    if (changes["status"] != null && !Statuses.Contains((string)changes["status"]))
                        throw new ApiException(400, "Unknown status " + changes["status"]);
                    foreach (string name in new[] { "name", "description", "status" }.Where(n => changes[n] != null))
                        asset.Data[name] = changes[name];
                    return Show(Touch(asset), false);
                case "DELETE ":
                    assets.Remove(asset);
                    foreach (Asset channel in assets.Where(a => a.Lineup.Remove(parts[2])))
                        Touch(channel);
                    return null;
                case "GET lineup":
                    return new JArray(asset.Lineup);
                case "PUT lineup":
                    List<string> lineup = ParseArray(body);
                    foreach (string embedCode in lineup.Where(e => !assets.Any(a => (string)a.Data["embed_code"] == e && (string)a.Data["asset_type"] == "video")))
                        throw new ApiException(404, "No video " + embedCode);
                    asset.Lineup = lineup;
                    Touch(asset);
                    return new JArray(lineup);
                case "DELETE lineup/*":
                    asset.Lineup.Remove(parts[4]);
                    Touch(asset);
                    return new JArray(asset.Lineup);
                case "GET metadata":
                    return asset.Metadata;
                case "PUT metadata":
                    asset.Metadata = new JObject(Parse(body).Properties().Select(p => new JProperty(p.Name, (string)p.Value)));
                    return asset.Metadata;
                case "PUT labels":
                    List<string> ids = ParseArray(body);
                    foreach (string id in ids.Where(id => FindLabel(id) == null))
                        throw new ApiException(404, "No label " + id);
                    asset.Labels = ids;
                    Touch(asset);
                    return LabelsOf(asset);
                case "GET player":
                    return FindPlayer(asset.PlayerId) ?? players.FirstOrDefault(p => (bool)p["is_default"]) ?? players.FirstOrDefault()
                        ?? Fail(404, "No player");
                case "PUT player/*":
                    JObject player = FindPlayer(parts[4]) ?? Fail(404, "No player " + parts[4]);
                    asset.PlayerId = parts[4];
                    return player;
                case "GET generated_preview_images":
                    return asset.PreviewImages;
                case "PUT primary_preview_image":
                    JObject choice = Parse(body);
                    if ((string)choice["type"] != "generated")
                        throw new ApiException(400, "Only generated preview images can be chosen");
                    JToken image = asset.PreviewImages.FirstOrDefault(i => (int)i["time"] == (int)choice["time"]) ?? Fail(404, "No preview image at " + choice["time"]);
                    asset.Data["preview_image_url"] = image["url"];
                    Touch(asset);
                    return new JObject { { "id", parts[2] + "_" + image["time"] }, { "url", image["url"] }, { "type", "generated" }, { "sizes", new JArray() } };
                case "GET uploading_urls":
                    if (asset.Pieces == null)
                        throw new ApiException(400, "Nothing to upload");
                    return new JArray(Enumerable.Range(0, asset.Pieces.Length).Select(i => "/v2/assets/" + parts[2] + "/uploads/" + i));
                case "PUT uploads/*":
                    int index;
                    if (asset.Pieces == null || !int.TryParse(parts[4], out index) || index < 0 || index >= asset.Pieces.Length)
                        throw new ApiException(404, "No upload piece " + parts[4]);
                    asset.Pieces[index] = Convert.FromBase64String(body);
                    return new JObject { { "received", asset.Pieces[index].Length } };
                case "PUT upload_status":
                    if ((string)Parse(body)["status"] != "uploaded" || asset.Pieces == null || asset.Pieces.Any(p => p == null) || asset.Pieces.Sum(p => (long)p.Length) != asset.FileSize)
                        throw new ApiException(400, "The upload is not complete");
                    asset.Pieces = null;
                    asset.Data["status"] = "live";
                    Touch(asset);
                    return new JObject { { "status", "uploaded" } };
            }
            throw new ApiException(404, "No such resource: " + string.Join("/", parts));
        }

        private JToken Labels(string method, string[] parts, NameValueCollection query, string body)
        {
            if (parts.Length == 2 && method == "GET")
                return Page("/v2/labels", labels.Select(ShowLabel), query);
            if (parts.Length == 2 && method == "POST")
            {
                JObject data = Parse(body);
                if (string.IsNullOrEmpty((string)data["name"]))
                    throw new ApiException(400, "A label needs a name");
                var label = new JObject { { "id", Guid.NewGuid().ToString("N") }, { "name", data["name"] }, { "parent_id", null } };
                SetParent(label, (string)data["parent_id"]);
                labels.Add(label);
                return ShowLabel(label);
            }
            JObject found = parts.Length == 3 ? FindLabel(parts[2]) ?? Fail(404, "No label " + parts[2]) : Fail(404, "No such resource");
            if (method == "GET")
                return ShowLabel(found);
            if (method == "PATCH")
            {
                JObject changes = Parse(body);
                if (changes["name"] != null)
                    found["name"] = changes["name"];
                if (changes.Property("parent_id") != null)
                    SetParent(found, (string)changes["parent_id"]);
                return ShowLabel(found);
            }
            if (method == "DELETE")
            {
                var removed = labels.Where(l => l == found || Ancestors(l).Contains(found)).ToList();
                labels.RemoveAll(removed.Contains);
                foreach (Asset asset in assets.Where(a => a.Labels.RemoveAll(id => removed.Any(l => (string)l["id"] == id)) > 0))
                    Touch(asset);
                return null;
            }
            throw new ApiException(404, "No such resource");
        }

        private JToken Players(string method, string[] parts, NameValueCollection query, string body)
        {
            if (parts.Length == 2 && method == "GET")
                return Page("/v2/players", players, query);
            if (parts.Length == 2 && method == "POST")
            {
                JObject player = NewPlayer((string)Parse(body)["name"]);
                players.Add(player);
                return player;
            }
            JObject found = parts.Length == 3 ? FindPlayer(parts[2]) ?? Fail(404, "No player " + parts[2]) : Fail(404, "No such resource");
            if (method == "GET")
                return found;
            if (method == "PATCH")
            {
                JObject changes = Parse(body);
                changes.Remove("id");
                return Merge(found, changes);
            }
            if (method == "DELETE")
            {
                players.Remove(found);
                foreach (Asset asset in assets.Where(a => a.PlayerId == parts[2]))
                    asset.PlayerId = null;
                return null;
            }
            throw new ApiException(404, "No such resource");
        }

        /// <summary>One page of a list from the page_token (an index) on; next_page while more remain.</summary>
        private static JObject Page(string path, IEnumerable<JToken> items, NameValueCollection query)
        {
            int limit, start;
            if (!int.TryParse(query["limit"], out limit) || limit < 1)
                limit = 20;
            limit = Math.Min(limit, 500);
            int.TryParse(query["page_token"], out start);
            var page = new JObject { { "items", new JArray(items.Skip(start).Take(limit)) } };
            if (start + limit < items.Count())
                page.Add("next_page", path + "?limit=" + limit + "&page_token=" + (start + limit));
            return page;
        }

        private Asset NewAsset(JObject data)
        {
            string now = Now();
            var asset = new Asset
            {
                Data = new JObject
                {
                    { "embed_code", Guid.NewGuid().ToString("N") }, { "asset_type", "video" }, { "name", string.Empty }, { "description", string.Empty },
                    { "created_at", now }, { "updated_at", now }, { "original_file_name", null }, { "status", "live" }, { "duration", 0 },
                    { "preview_image_url", null }, { "external_id", null }, { "closed_captions_url", null }, { "time_restrictions", null }
                }
            };
            foreach (JProperty property in data.Properties().Where(p => p.Value.Type != JTokenType.Null))
                asset.Data[property.Name] = property.Value;
            return asset;
        }

        private JObject NewPlayer(string name)
        {
            var branding = new JObject();
            foreach (string option in new[] { "show_info_screen_homepage_link", "show_share_button", "twitter_sharing", "show_ad_countdown", "show_info_screen_title",
                "show_info_button", "url_sharing", "facebook_sharing", "email_sharing", "show_info_screen_description", "show_bitrate_button", "digg_sharing",
                "show_embed_button", "show_channel_button", "show_end_screen_replay_button", "enable_error_screen", "show_volume_button" })
                branding.Add(option, true);
            branding.Add("accent_color", "#ffffff");
            return new JObject
            {
                { "id", Guid.NewGuid().ToString("N") }, { "name", name }, { "is_default", !players.Any() }, { "created_at", Now() },
                { "provider_homepage_url", null }, { "default_closed_caption_language", "en" }, { "ooyala_branding", branding },
                { "related_videos", new JObject { { "source", "shared_labels" }, { "click_behavior", "same_player" }, { "order", "1" }, { "sort", string.Empty }, { "labels", new JArray() } } },
                { "scrubber", new JObject { { "always_show", false }, { "image_url", null } } },
                { "watermark", new JObject { { "image_url", null }, { "click_url", null }, { "alpha", 1.0 } } },
                { "playback", new JObject { { "buffer_on_pause", false } } }
            };
        }

        /// <summary>The asset as the API shows it; with its labels when they are asked for.</summary>
        private JObject Show(Asset asset, bool withLabels)
        {
            var shown = (JObject)asset.Data.DeepClone();
            if (withLabels)
                shown.Add("labels", LabelsOf(asset));
            return shown;
        }

        private JArray LabelsOf(Asset asset)
        {
            return new JArray(asset.Labels.Select(FindLabel).Where(l => l != null).Select(ShowLabel));
        }

        private JObject ShowLabel(JObject label)
        {
            string fullName = string.Concat(Ancestors(label).Reverse().Concat(new[] { label }).Select(l => "/" + l["name"]));
            return new JObject { { "id", label["id"] }, { "name", label["name"] }, { "full_name", fullName }, { "parent_id", label["parent_id"] } };
        }

        private IEnumerable<JObject> Ancestors(JObject label)
        {
            for (JObject parent = FindLabel((string)label["parent_id"]); parent != null; parent = FindLabel((string)parent["parent_id"]))
                yield return parent;
        }

        private void SetParent(JObject label, string parentId)
        {
            JObject parent = parentId == null ? null : FindLabel(parentId) ?? Fail(404, "No label " + parentId);
            if (parent != null && (parent == label || Ancestors(parent).Contains(label)))
                throw new ApiException(400, "A label cannot be moved under itself");
            label["parent_id"] = parentId;
        }

        private JObject FindLabel(string id)
        {
            return labels.FirstOrDefault(l => (string)l["id"] == id);
        }

        private JObject FindPlayer(string id)
        {
            return players.FirstOrDefault(p => (string)p["id"] == id);
        }

        private static Asset Touch(Asset asset)
        {
            asset.Data["updated_at"] = Now();
            return asset;
        }

        /// <summary>Copies the changes into the target, object members into object members.</summary>
        private static JObject Merge(JObject target, JObject changes)
        {
            foreach (JProperty property in changes.Properties())
            {
                if (property.Value is JObject && target[property.Name] is JObject)
                    Merge((JObject)target[property.Name], (JObject)property.Value);
                else
                    target[property.Name] = property.Value;
            }
            return target;
        }

        private static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        /// <summary>JSON read with dates kept as their text.</summary>
        private static JObject Parse(string json)
        {
            return JObject.Load(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
        }

        private static List<string> ParseArray(string json)
        {
            return JArray.Load(new JsonTextReader(new StringReader(json))).Select(e => (string)e).ToList();
        }

        private static JObject Fail(int status, string message)
        {
            throw new ApiException(status, message);
        }
    }
}
