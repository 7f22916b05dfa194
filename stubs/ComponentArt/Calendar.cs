// Stand-in for ComponentArt's Calendar control, as a plain date picker: the selected date and time is a
// form field of the page, read back when the form is posted.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.UI
{
    public class Calendar : WebControl, IPostBackDataHandler
    {
        private const string Format = "yyyy-MM-dd'T'HH:mm:ss";

        public Calendar() : base(HtmlTextWriterTag.Input)
        {
        }

        public DateTime SelectedDate
        {
            get { return (DateTime)(ViewState["SelectedDate"] ?? DateTime.MinValue); }
            set { ViewState["SelectedDate"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "datetime-local");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate.ToString(Format, CultureInfo.InvariantCulture));
            writer.AddAttribute("step", "1");
            base.AddAttributesToRender(writer);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            DateTime date;
            if (DateTime.TryParse(postCollection[postDataKey], CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                SelectedDate = date;
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
