// Stand-in for the upload controls: RadUpload is a file input that takes several files at once; its
// UploadedFiles are the files that the browser posted under its name. RadScriptManager, which the
// upload needs on its page, renders nothing here.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public class RadScriptManager : Control
    {
    }

    public class RadUpload : Control
    {
        public UploadedFileCollection UploadedFiles
        {
            get
            {
                var files = new List<UploadedFile>();
                HttpFileCollection posted = Page.Request.Files;
                for (int i = 0; i < posted.Count; i++)
                {
                    if (posted.GetKey(i) == UniqueID && posted[i].FileName.Length > 0)
                        files.Add(new UploadedFile(posted[i]));
                }
                return new UploadedFileCollection(files);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"file\" id=\"{0}\" name=\"{1}\" multiple=\"multiple\" />", ClientID, UniqueID);
        }
    }

    public class UploadedFileCollection : IEnumerable
    {
        private readonly List<UploadedFile> files;

        internal UploadedFileCollection(List<UploadedFile> files)
        {
            this.files = files;
        }

        public int Count
        {
            get { return files.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return files.GetEnumerator();
        }
    }

    public class UploadedFile
    {
        private readonly HttpPostedFile file;

        internal UploadedFile(HttpPostedFile file)
        {
            this.file = file;
        }

        public Stream InputStream
        {
            get { return file.InputStream; }
        }

        /// <summary>The file's name without the folder that some browsers send with it.</summary>
        public string GetName()
        {
            return Path.GetFileName(file.FileName.Replace('\\', '/'));
        }
    }
}
