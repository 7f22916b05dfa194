// Stand-in for the host's Sheer response: the commands that go to the browser (alerts, prompts,
// scripts, timers, messages, dialogs), recorded in order with the browser's answers, for the console
// host to print. SheerResponse writes to the context's client page.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Sitecore.Web.UI.Sheer
{
    /// <summary>
    /// Keeps every command in a list, in call order, and never sends anything; a read-only view of
    /// that list is handed out, and each helper builds its command through Add, which reads the
    /// trailing arguments as name and value pairs.
    /// </summary>
    public class ClientResponse
    {
        private readonly List<ClientCommand> commands = new List<ClientCommand>();

        public IList<ClientCommand> Commands
        {
            get { return commands.AsReadOnly(); }
        }

        internal ClientCommand LastInput
        {
            get { return commands.LastOrDefault(c => c.Command == "input"); }
        }

        public ClientCommand Alert(string text)
        {
            return Add("alert", text);
        }

        public ClientCommand Confirm(string text)
        {
            return Add("confirm", text);
        }

        public ClientCommand Input(string text, string defaultValue, string validation, string validationText, int maxLength)
        {
            return Add("input", text, "default", defaultValue, "validation", validation ?? string.Empty, "validationText", validationText ?? string.Empty, "maxLength", maxLength.ToString());
        }

        public ClientCommand Eval(string script)
        {
            return Add("eval", script);
        }

        public ClientCommand Timer(string command, int delay)
        {
            return Add("timer", command, "delay", delay.ToString());
        }

        public ClientCommand ShowModalDialog(string url)
        {
            return Add("dialog", url);
        }

        /// <summary>
        /// Width and height are kept as arguments, but message and response are dropped here,
        /// unlike the host, whose overload passes them on to the dialog it opens.
        /// </summary>
        public ClientCommand ShowModalDialog(string url, string width, string height, string message, bool response)
        {
            return Add("dialog", url, "width", width, "height", height);
        }

        /// <summary>Sends a control's new markup to the browser.</summary>
        public ClientCommand Refresh(System.Web.UI.Control control)
        {
            var writer = new System.IO.StringWriter();
            control.RenderControl(new System.Web.UI.HtmlTextWriter(writer));
            return Add("refresh", writer.ToString(), "id", control.ID ?? string.Empty);
        }

        public ClientCommand SetInnerHtml(string id, string html)
        {
            return Add("setinnerhtml", html, "id", id);
        }

        internal ClientCommand Add(string command, string value, params string[] arguments)
        {
            var result = new ClientCommand(command, value);
            for (int i = 0; i + 1 < arguments.Length; i += 2)
                result.Arguments[arguments[i]] = arguments[i + 1];
            commands.Add(result);
            return result;
        }
    }

    public class ClientCommand
    {
        internal ClientCommand(string command, string value)
        {
            Command = command;
            Value = value;
            Arguments = new NameValueCollection();
        }

        public string Command { get; private set; }

        public string Value { get; private set; }

        public NameValueCollection Arguments { get; private set; }

        public override string ToString()
        {
            string arguments = string.Join(", ", Arguments.AllKeys.Where(k => Arguments[k].Length > 0).Select(k => k + " " + Arguments[k]));
            return Command + ": " + Value + (arguments.Length == 0 ? string.Empty : " (" + arguments + ")");
        }
    }

    public static class SheerResponse
    {
        public static ClientCommand Alert(string text, params string[] parameters)
        {
            return Context.ClientPage.ClientResponse.Alert(parameters.Length == 0 ? text : string.Format(text, parameters));
        }

        public static ClientCommand Confirm(string text)
        {
            return Context.ClientPage.ClientResponse.Confirm(text);
        }

        public static ClientCommand Eval(string script)
        {
            return Context.ClientPage.ClientResponse.Eval(script);
        }

        public static ClientCommand ShowModalDialog(string url)
        {
            return Context.ClientPage.ClientResponse.ShowModalDialog(url);
        }

        public static ClientCommand SetInnerHtml(string id, string html)
        {
            return Context.ClientPage.ClientResponse.SetInnerHtml(id, html);
        }

        /// <summary>The value that the dialog hands back to its opener when it closes.</summary>
        public static ClientCommand SetDialogValue(string value)
        {
            return Context.ClientPage.ClientResponse.Add("dialogvalue", value);
        }

        public static ClientCommand CloseWindow()
        {
            return Context.ClientPage.ClientResponse.Add("closewindow", string.Empty);
        }

        /// <summary>Asks the browser whether the editor holds unsaved changes. The stand-in's client
        /// edits only through saveUI, which stores at once, so none are pending and the operation may go on.</summary>
        public static bool CheckModified()
        {
            Context.ClientPage.ClientResponse.Add("checkmodified", "no unsaved changes");
            return true;
        }
    }
}
