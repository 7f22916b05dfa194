/*
 * Mutable record of one video upload's progress, keyed by Id in UploadVideoStatusList, with the
 * account item, embed code, numeric status and canceled or failed flags.
 */
using System;
using Sitecore.Data.Items;

namespace Sitecore.Ooyala.MediaContent.UploadVideo
{

          public sealed class UploadVideoStatus
          {
            public Item AccountItem { get; set; }
            public string Embed { get; set; }
            public Guid Id { get; set; }
            public int Status { get; set; }
            public bool IsCanceled { get; set; }
            public bool IsFailed { get; set; }
          }
    }
