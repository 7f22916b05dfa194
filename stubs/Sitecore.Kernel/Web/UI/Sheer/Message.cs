// Stand-in for the host's Sheer message: what the browser sends to a control or form (a click, a
// command with its parameters).
namespace Sitecore.Web.UI.Sheer
{
    public class Message
    {
        public Message(string name)
        {
        }
    }
}
