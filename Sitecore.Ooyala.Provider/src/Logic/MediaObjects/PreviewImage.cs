/*
 * Turns service JSON into preview-image objects. Transcoding previews come from an array of
 * url/time entries, and uploaded images come from an array or a single object with an id, width,
 * height and url. The primary image is one object whose type text maps to ImageType and whose
 * sizes array is read entry by entry through UploadedPreviewImage.Parse(JObject). Every parser
 * throws on malformed JSON or on an array entry that is not an object.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;



namespace Sitecore.Ooyala.Provider.Logic.MediaObjects
{
    public class TranscodingPreviewImage
    {
        public string Url { get; set; }
        public int Time { get; set; }

        public static List<TranscodingPreviewImage> Parse(string jsonText)
        {
            JArray result = JArray.Parse(jsonText);

            var images = new List<TranscodingPreviewImage>();

            // Time is cast to int, so an entry with a missing or non-numeric time throws and the
            // whole parse fails.
            foreach (JObject jImage in result)
            {
                var image = new TranscodingPreviewImage
                {
                    Url = (string)jImage["url"],
                    Time = (int)jImage["time"]
                };

                images.Add(image);
            }

            return images;
        }
    }

    public class UploadedPreviewImage
    {
        public string ID { get; set; }
        public Size Size { get; set; }
        public string Url { get; set; }

        public static List<UploadedPreviewImage> Parse(string jsonText)
        {
            JArray result = JArray.Parse(jsonText);
            
            var images = new List<UploadedPreviewImage>();

            foreach (JObject jImage in result)
            {
                var image = new UploadedPreviewImage
                {
                    ID = (string)jImage["id"],
                    Size = new Size((int)jImage["width"], (int)jImage["height"]),
                    Url = (string)jImage["url"]
                };

                images.Add(image);
            }

            return images;
        }

        /// <summary>
        /// Reads one image object with the same field mapping as the array parser.
        /// PrimaryPreviewImage uses it for each entry of its sizes array.
        /// </summary>
        public static UploadedPreviewImage Parse(JObject jImage)
        {
            return new UploadedPreviewImage
            {
                ID = (string)jImage["id"],
                Size = new Size((int)jImage["width"], (int)jImage["height"]),
                Url = (string)jImage["url"]
            };
        }
    }

    public class PrimaryPreviewImage
    {
        public string ID { get; set; }
        public List<UploadedPreviewImage> Sizes { get; set; }
        public string Url { get; set; }

        public ImageType Type { get; set; }

        public enum ImageType
        {
            uploaded_file,
            remote_url,
            generated
        }

        public static PrimaryPreviewImage Parse(string jSonText)
        {
            JObject result = JObject.Parse(jSonText);

            var image = new PrimaryPreviewImage
            {
                ID = (string)result["id"],
                Url = (string)result["url"]
            };

            // The type is matched ignoring case, so "Generated" gives generated. A missing or
            // unknown value fails the parse and leaves the default, uploaded_file.
            ImageType tempType;
            Enum.TryParse((string)result["type"], true, out tempType);

            image.Type = tempType;

            var sizesList = new List<UploadedPreviewImage>();

            // A missing sizes key gives null here, and the loop then throws.
            foreach (JObject size in result["sizes"])
            {
                sizesList.Add(UploadedPreviewImage.Parse(size));
            }

            image.Sizes = sizesList;

            return image;
        }


    }

}
