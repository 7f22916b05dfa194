/*
 * Answers HTTP requests for Ooyala video upload and content loading. ProcessRequest reads the
 * 'type' query value and hands the request to one static method per action. The upload actions all
 * share VideoUploadManager.UploadVideoStatuses, keyed by the video item GUID: BufferingVideo
 * uploads, GetUploadStatus reports progress, and the cancel and close actions change or end an
 * upload for the same GUID. LoadContent runs ContentManagingPipeline under the process name
 * 'LoadSyncProcess', and GetLoadStatus reads a Sitecore job named 'LoadSyncProcess_' plus the
 * account GUID. Replies are JSON written by SendResponce, except the cancel and close actions,
 * which write a bare '1' or '0'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using Sitecore.Data;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Common;
using Sitecore.Ooyala.Manager;
using Sitecore.Ooyala.Enum;

namespace Sitecore.Ooyala.OoyalaControls
{
    using Globalization = Sitecore.Globalization;
    using ProcessStatus = Sitecore.Ooyala.Enum.ProcessStatus;

    /// <summary>
    /// Keeps no instance fields: every action is a static method that takes its input from the
    /// query string and the posted files.
    /// </summary>
    public sealed class OoyalaHttpHandler : IHttpHandler
    {
        /// <summary>
        /// Returns false, so ASP.NET does not reuse an instance across requests.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // A missing or unknown 'type' (anything other than '1' to '7') goes to default and
            // leaves the response body empty.
            var type = context.Request.QueryString.Get("type");
            switch (type)
            {
                case "1":
                    BufferingVideo(context);
                    break;
                case "2":
                    GetUploadStatus(context);
                    break;
                case "3":
                    CancelUpload(context);
                    break;
                case "4":
                    CloseUpload(context);
                    break;
                case "5":
                    CancelAndCloseUpload(context);
                    break;
                case "6":
                    LoadContent(context);
                    break;
                case "7":
                    GetLoadStatus(context);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Uploads the first posted file for the video item given by videoID under the account
        /// given by accountID. The reply's Status is 3 for a missing account or file, 2 for a file
        /// over the size limit, 4 for a refused reupload or an exception, and 0 or 1 after an
        /// upload, depending on whether an embed code came back.
        /// </summary>
        private static void BufferingVideo(HttpContext context)
        {
            var uploadRequestProperties = InitUploadRequestProperties(context);
            // DefineID has already written an error reply for an ID that is absent or not a GUID,
            // so this only stops.
            if (uploadRequestProperties.AccountID.IsNull || uploadRequestProperties.VideoID.IsNull)
            {
                return;
            }
            // The account item supplies the API key and secret used for the upload.
            var accountItem = Database.Master.GetItem(uploadRequestProperties.AccountID);
            if (null == accountItem) 
            {
                SendResponce(context, new UploadResponseProperties
                    {
                        Status = 3,
                        Errormessage = "Error: Account item is not exist"
                    });
                return;
            }

            var maxsize = ConfigurationManager.GetMaxFileSize();
            // The limit is in bytes, since it is compared with ContentLength, and is shown in
            // megabytes: 52428800 gives 52.4288, and a limit of 0 shows as 0.
            var maxsizeIs = maxsize == 0 ? 0 : (decimal)maxsize / 1000000;
            if (context.Request.Files.Count == 0)
            {
                SendResponce(context, new UploadResponseProperties
                    {
                        Name = uploadRequestProperties.Name,
                        MaxSizeIs = maxsizeIs,
                        Status = 3
                    });
                return;
            }

            // Only the first file is used; any further files in the request are ignored.
            var myFile = context.Request.Files[0];
            var fileStream = myFile.InputStream;
            var contentLength = myFile.ContentLength;

            // Both sides are in bytes, so a file exactly at the limit is accepted.
            if (contentLength > maxsize)
            {
                SendResponce(context, new UploadResponseProperties
                    {
                        Name = uploadRequestProperties.Name,
                        MaxSizeIs = maxsizeIs,
                        Status = 2,
                        Type = myFile.ContentType,
                        Size = contentLength
                    });
                return;
            }
            try
            {
                // A reupload needs the status entry left by an earlier upload of the same video.
                // It is reset (not canceled, no embed) so the polled status and the result below
                // reflect only this attempt.
                if (uploadRequestProperties.IsReupload)
                {
                    var currentStatus = MediaContent.Upload.VideoUploadManager.UploadVideoStatuses.GetStatus(uploadRequestProperties.VideoID.Guid);
                    if (null == currentStatus)
                    {
                        Log.Info("OoyalaModule *** upload process is stopped. Reuploading is in process", new object());
                        SendResponce(context, new UploadResponseProperties
                        {
                            Status = 4
                        });
                        return;
                    }
                    currentStatus.IsCanceled = false;
                    currentStatus.Embed = string.Empty;
                }
                var videoProperties = new VideoProperties
                    {
                        ApiKey = accountItem[Templates.Account.ApiKey],
                        ApiSecret = accountItem[Templates.Account.ApiSecret],
                        AccountItem = accountItem,
                        VideoId = uploadRequestProperties.VideoID,
                        Name = uploadRequestProperties.Name,
                        Description = uploadRequestProperties.Description,
                        FileName = myFile.FileName,
                        Stream = fileStream
                    };

                // This request waits here until UploadVideo returns.
                var videoItem = MediaContent.Upload.VideoUploadManager.UploadVideo(videoProperties);
                var uploadStatus = MediaContent.Upload.VideoUploadManager.UploadVideoStatuses.GetStatus(uploadRequestProperties.VideoID.Guid);
                // A missing or canceled status entry means the upload was stopped, so nothing is
                // written to the response.
                if (null == uploadStatus || uploadStatus.IsCanceled)
                {
                    return;
                }

                var videoItemId = (null == videoItem) ? string.Empty : videoItem.ID.ToString();
                // The code is 1 when videoProperties.Embed holds an embed code after the upload
                // and 0 otherwise; the reply's VideoID is empty when no item came back.
                var statusCode = string.IsNullOrEmpty(videoProperties.Embed) ? 0 : 1;
                SendResponce(context, new UploadResponseProperties
                {
                    Name = uploadRequestProperties.Name,
                    Status = statusCode,
                    Type = myFile.ContentType,
                    Size = contentLength,
                    VideoID = videoItemId,
                    Embed = videoProperties.Embed
                });
            }
            catch (Exception e) 
            {
                // Any exception from the upload gives a Status 4 reply; only the exception message
                // is logged.
                SendResponce(context, new UploadResponseProperties
                    {
                        Status = 4,
                        Errormessage = "Upload video process failed."
                    });
                Log.Info(string.Format("OoyalaModule *** Buffering video failed. An exception is : {0}", e.Message), new object());
            }
        }

        /// <summary>
        /// Reports the progress stored for the videoId GUID; Status is read as a percentage, as the
        /// failure message shows.
        /// </summary>
        private static void GetUploadStatus(HttpContext context)
        {
            try
            {
                var videoId = context.Request.QueryString.Get("videoId");
                var itemID = Guid.Empty;
                // An unparsable videoId leaves Guid.Empty, which is then looked up like any other
                // key.
                Guid.TryParse(videoId, out itemID);
                var status = MediaContent.Upload.VideoUploadManager.UploadVideoStatuses.GetStatus(itemID);
                // When no entry exists for the GUID, status is null, this line throws, and the
                // catch block sends the generic error reply.
                if (status.IsFailed)
                {
                    SendResponce(context, new UploadResponseProperties
                        {
                            Message = string.Format("Upload process is failed on {0}% !", status.Status), 
                            Failed = 1
                        });
                    // The failure is cleared after it is reported, so it is reported once and the
                    // next poll sees a non-failed status at 0.
                    status.Status = 0;
                    status.IsFailed = false;
                    return;
                }
                SendResponce(context, new UploadResponseProperties
                    {
                        Status = status.Status,
                        Failed = 0
                    });
            }
            catch (Exception e)
            {
                SendResponce(context, new UploadResponseProperties
                    {
                        Message = string.Format("Error: Cannot get an uploading process status", new object[] { }),
                        Failed = 1
                    });
                Log.Info(string.Format("OoyalaModule *** OoyalaHttpHandler failed on getting upload status. An exception is:  {0}", e.Message), new object());
            }
        }

        /// <summary>
        /// Calls CancelStatus for the videoId GUID with false, where CancelAndCloseUpload passes
        /// true. Writes '1' on success, '0' on an exception, and nothing for an invalid GUID.
        /// </summary>
        private static void CancelUpload(HttpContext context)
        {
            try
            {
                // SecurityDisabler lifts Sitecore access checks for everything done inside this
                // block.
                using (new Sitecore.SecurityModel.SecurityDisabler())
                {
                    var videoId = context.Request.QueryString.Get("videoId");
                    Guid itemID;
                    if (!Guid.TryParse(videoId, out itemID))
                    {
                        return;
                    }
                    MediaContent.Upload.VideoUploadManager.UploadVideoStatuses.CancelStatus(itemID, false);
                    context.Response.ContentType = "text/plain";
                    context.Response.Write("1");
                }
            }
            catch (Exception e)
            {
                Log.Info(string.Format("OoyalaModule *** OoyalaHttpHandler failed on Cancelling Upload form tatus. An exception is{0}", e.Message), new object());
                context.Response.ContentType = "text/plain";
                context.Response.Write("0");
            }
        }

        /// <summary>
        /// Deletes the video item from master while its upload status is below 100 percent; a
        /// finished upload or a missing status entry keeps the item. Replies '1', '0' or nothing,
        /// as CancelUpload does.
        /// </summary>
        private static void CloseUpload(HttpContext context)
        {
            try
            {
                using (new Sitecore.SecurityModel.SecurityDisabler())
                {
                    var videoId = context.Request.QueryString.Get("videoId");
                    Guid itemID;
                    if (!Guid.TryParse(videoId, out itemID))
                    {
                        return;
                    }
                    var uploadStatus = MediaContent.Upload.VideoUploadManager.UploadVideoStatuses.GetStatus(itemID);
                    if (uploadStatus != null && uploadStatus.Status < 100)
                    {
                        // Because of the SecurityDisabler above, this Delete runs whatever the
                        // current user's rights are.
                        var itemToRemove = Database.Master.GetItem(new Sitecore.Data.ID(itemID));
                        if (itemToRemove != null)
                        {
                            itemToRemove.Delete();
                        }
                    }
                    context.Response.ContentType = "text/plain";
                    context.Response.Write("1");
                }
            }
            catch (Exception e)
            {
                Log.Info(string.Format("OoyalaModule *** OoyalaHttpHandler failed on Closing Upload form tatus. An exception is{0}", e.Message), new object());
                context.Response.ContentType = "text/plain";
                context.Response.Write("0");
            }
        }

        /// <summary>
        /// Uses the same reply scheme as CancelUpload but passes true to CancelStatus; it deletes
        /// no items itself.
        /// </summary>
        private static void CancelAndCloseUpload(HttpContext context)
        {
            try
            {
                using (new Sitecore.SecurityModel.SecurityDisabler())
                {
                    var videoId = context.Request.QueryString.Get("videoId");
                    Guid itemID;
                    if (!Guid.TryParse(videoId, out itemID))
                    {
                        return;
                    }
                    MediaContent.Upload.VideoUploadManager.UploadVideoStatuses.CancelStatus(itemID, true);
                    context.Response.ContentType = "text/plain";
                    context.Response.Write("1");
                }
            }
            catch (Exception e)
            {
                Log.Info(string.Format("OoyalaModule *** OoyalaHttpHandler failed on Cancelling and Closing Upload form tatus. An exception is{0}", e.Message), new object());
                context.Response.ContentType = "text/plain";
                context.Response.Write("0");
            }
        }

        /// <summary>
        /// Reads the upload parameters from the query string. Each ID goes through DefineID, which
        /// writes an error reply for a bad value, and IsReupload is true only when isReupload is
        /// exactly '1'.
        /// </summary>
        private static UploadRequestProperties InitUploadRequestProperties(HttpContext context)
        {
            return new UploadRequestProperties
                {
                    VideoID = DefineID(context, context.Request.QueryString.Get("videoID"), "Error: Cannot initialize Vidoe. An Vidoe Item ID has incorrect format!"),
                    AccountID = DefineID(context, context.Request.QueryString.Get("accountID"), "Error: Cannot initialize Account. An Account Item ID has incorrect format!"),
                    Name = context.Request.QueryString.Get("videoName"),
                    Description = context.Request.QueryString.Get("videoDescription"),
                    IsReupload = !string.IsNullOrEmpty(context.Request.QueryString.Get("isReupload")) && context.Request.QueryString.Get("isReupload").Equals("1")
                };
        }

        /// <summary>
        /// Returns the parsed ID. When the value is empty or not a GUID, it writes a Status 4 error
        /// reply, logs a warning and returns an ID built from Guid.Empty. Any '&amp;amp' text is
        /// removed before parsing, so a GUID followed by '&amp;amp' still parses.
        /// </summary>
        private static Sitecore.Data.ID DefineID(HttpContext context, string id, string errorMessage)
        {
            var newId = Guid.Empty;
            if (string.IsNullOrEmpty(id) || !Guid.TryParse(id.Replace("&amp", string.Empty), out newId))
            {
                SendResponce(context, new UploadResponseProperties
                    {
                        Errormessage = errorMessage, Status = 4
                    });
                Log.Warn(string.Format("OoyalaModule *** OoyalaHttpHandler failed: {0}", errorMessage), new object());
            }
            return new Sitecore.Data.ID(newId);
        }

        /// <summary>
        /// Builds ContentManagingArgs from the accountId, apiKey and apiSecret query values, runs
        /// ContentManagingPipeline and sends the reply the pipeline left in Responce. The local
        /// responce is sent only when the account ID is invalid or the pipeline throws, both times
        /// with Status 0 and the error added to Logs.
        /// </summary>
        private static void LoadContent(HttpContext context)
        {
            var itemId = context.Request.QueryString.Get("accountId");
            var responce = new LoadSyncResponseProperties
            {
                Error = string.Empty,
                Action = Globalization.Translate.Text("Process is sarted."),
                Status = LoadSyncResponseProperties.Processing
            };
            responce.Logs.Add(Globalization.Translate.Text("Process is stopped!"));
            Guid guidId;
            if (!Guid.TryParse(itemId, out guidId))
            {
                responce.Error = Globalization.Translate.Text("Error: Account ID isn't specified or has incorrect format!");
                responce.Logs.AddRange(new List<string>
                    {
                        Globalization.Translate.Text("Error: Account ID isn't specified or has incorrect format!"), 
                        Globalization.Translate.Text("Process is stopped!")
                    });
                responce.Action = Globalization.Translate.Text("Process is stopped!");
                responce.Status = 0;
                SendResponce(context, responce);
                Log.Warn(
                    "loading Ooyala content was stopped. Item Id is null or is in incorrect format!",
                    new object());
                return;
            }

            // GetLoadStatus searches for a job whose name starts with this same 'LoadSyncProcess'
            // text, followed by an underscore and the account GUID.
            var pipelineArgs = new Sitecore.Ooyala.Pipelines.ContentManaging.ContentManagingArgs(
                                    new Sitecore.Data.ID(guidId),
                                    context.Request.QueryString.Get("apiKey"),
                                    context.Request.QueryString.Get("apiSecret")) { ProcessName = "LoadSyncProcess" };

            try
            {
                Sitecore.Ooyala.Pipelines.ContentManaging.ContentManagingPipeline.Run(pipelineArgs);
                SendResponce(context, pipelineArgs.Responce);
            }
            catch (Exception e)
            {
                responce.Error = Globalization.Translate.Text("Server Error. For more detailes read Sitecore logs.");
                responce.Logs.AddRange(new List<string>
                    {
                        Globalization.Translate.Text("Server Error. For more detailes read Sitecore logs."), 
                        Globalization.Translate.Text("Process is stopped!")
                    });
                responce.Action = Globalization.Translate.Text("Process is stopped!");
                responce.Status = 0;
                SendResponce(context, responce);
                Log.Info("OoyalaModule *** OoyalaHttpHandler failed on load/sync content. An exception is:", e.Message);
            }
        }

        /// <summary>
        /// Builds a status reply from the Sitecore job for the accountId GUID. The job's messages
        /// become Logs, and the job state picks the Failed, Finished or InProcess code through
        /// LoadUtil.GetStatusCode.
        /// </summary>
        private static void GetLoadStatus(HttpContext context)
        {
            var responce = new LoadSyncResponseProperties();
            var itemId = context.Request.QueryString.Get("accountId");
            Guid guidId;
            if (!Guid.TryParse(itemId, out guidId))
            {
                responce.Action = Globalization.Translate.Text("Process is stopped!");
                responce.Error = Globalization.Translate.Text("Error: Account ID isn't specified or has incorrect format!");
                responce.Status = Utils.LoadUtil.GetStatusCode(ProcessStatus.Failed);
                SendResponce(context, responce);
                return;
            }
            // The GUID formats as 36 lowercase characters with hyphens and no braces, appended
            // after the underscore.
            var jobName = string.Format("LoadSyncProcess_{0}", guidId);
            var job = Sitecore.Jobs.JobManager.GetJob(jobName);
            if (null == job)
            {
                responce.Error = Globalization.Translate.Text("Sitecore Job instance for the process doesn't exist!");
                responce.Action = Globalization.Translate.Text("Process is stopped!");
                responce.Status = Utils.LoadUtil.GetStatusCode(ProcessStatus.Failed);
                SendResponce(context, responce);
                return;
            }
            foreach (var message in job.Status.Messages)
            {
                // Drops messages that start with 'Job ended:'; a message that contains this text
                // further in is kept.
                if (message.IndexOf("Job ended:") != 0)
                {
                    responce.Logs.Add(message);
                }
            }
            if (job.Status.Failed)
            {
                responce.Action = Globalization.Translate.Text("Process is stopped!");
                // On failure the last remaining log line becomes the error text, and 'Process is
                // stopped!' is then appended after it.
                responce.Error = responce.Logs.LastOrDefault() ?? string.Empty;
                responce.Status = Utils.LoadUtil.GetStatusCode(ProcessStatus.Failed);
                responce.Logs.Add(Globalization.Translate.Text("Process is stopped!"));
            }
            else if (job.IsDone)
            {
                responce.Error = string.Empty;
                // When the job is done, the latest log line becomes the current action; with no
                // messages the action is empty.
                responce.Action = responce.Logs.LastOrDefault() ?? string.Empty;
                responce.Status = Utils.LoadUtil.GetStatusCode(ProcessStatus.Finished);
            }
            else
            {
                responce.Action = responce.Logs.LastOrDefault() ?? string.Empty;
                responce.Status = Utils.LoadUtil.GetStatusCode(ProcessStatus.InProcess);
            }
            SendResponce(context, responce);
        }

        /// <summary>
        /// Serializes any object to JSON with JavaScriptSerializer but labels it text/plain. A
        /// second call in the same request appends another JSON text to the same body.
        /// </summary>
        private static void SendResponce(HttpContext context, object properties)
        {
            var serializer = new JavaScriptSerializer();
            var json = serializer.Serialize(properties);
            context.Response.ContentType = "text/plain";
            context.Response.Write(json);
        }
    }
}
