namespace Sitecore.Ooyala.Common
{
    /// <summary>
    /// The JSON answer of the Ooyala HTTP handler to an upload and to an upload status request.
    /// Status: 0 failed, 1 uploaded, 2 the file is too big, 3 no file or no account, 4 error; or the
    /// upload's percentage.
    /// </summary>
    public class UploadResponseProperties
    {
        public string Name { get; set; }

        public decimal MaxSizeIs { get; set; }

        public int Status { get; set; }

        public string Type { get; set; }

        public int Size { get; set; }

        public string VideoID { get; set; }

        public string Embed { get; set; }

        public string Errormessage { get; set; }

        public string Message { get; set; }

        public int Failed { get; set; }
    }
}
