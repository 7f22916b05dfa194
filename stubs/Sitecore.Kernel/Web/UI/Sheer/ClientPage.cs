// Stand-in for the host's Sheer client page: what the browser posted (ClientRequest), what goes back to
// it (ClientResponse), the page's server-side properties, and the client pipelines it starts. A client
// pipeline (<processors> or <pipelines> NAME, each <processor type method>) runs in order; a processor
// that calls WaitForPostBack is called again with the browser's answer as a postback. The browser's
// answers are taken in turn from Answers (the console host's --answer values); an answer to an Input
// prompt that fails its validation pattern gets the prompt's message and the next answer is taken, as
// the browser does. With no answer left the pipeline waits, and the run ends there. A modal dialog that
// the page opened is answered by RunDialog, when the browser runs it. A message that the page sends runs
// the command of its name.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Xml;
using Sitecore.Data.Items;
using Sitecore.Pipelines;
using Sitecore.Shell.Framework.Commands;

namespace Sitecore.Web.UI.Sheer
{
    public class ClientPage
    {
        public ClientPage()
        {
            ClientRequest = new ClientRequest();
            ClientResponse = new ClientResponse();
            ServerProperties = new StateBag();
            Answers = new Queue<string>();
        }

        public ClientRequest ClientRequest { get; private set; }

        public ClientResponse ClientResponse { get; private set; }

        public StateBag ServerProperties { get; private set; }

        /// <summary>Whether the page is handling a client event (a command or a postback).</summary>
        public bool IsEvent { get; set; }

        /// <summary>Whether the browser holds unsaved changes.</summary>
        public bool Modified { get; set; }

        /// <summary>The browser's answers to the prompts and dialogs, in order.</summary>
        public Queue<string> Answers { get; private set; }

        /// <summary>The browser's run of a modal dialog that the page opened (its URL): the value that the
        /// dialog hands back, or null. When it is set, it answers that dialog.</summary>
        public Func<string, string> RunDialog { get; set; }

        /// <summary>The control (the XML control) that the page shows.</summary>
        public System.Web.UI.Control Root { get; internal set; }

        /// <summary>The control of that ID on the page, or null.</summary>
        public System.Web.UI.Control FindSubControl(string id)
        {
            return Root == null ? null : HtmlControls.Control.Descendants(Root).FirstOrDefault(c => c.ID == id);
        }

        /// <summary>Sends a message ("name(key=value,...)"); the command of that name in the configuration,
        /// if any, runs with the message's parameters.</summary>
        public void SendMessage(object sender, string message)
        {
            ClientResponse.Add("message", message);
            Match match = Regex.Match(message, @"^([^(]+)\((.*)\)$");
            Command command = CommandManager.GetCommand(match.Success ? match.Groups[1].Value : message);
            if (command == null)
                return;
            var context = new CommandContext(new Item[0]);
            foreach (string parameter in match.Groups[2].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                context.Parameters[parameter.Split('=')[0].Trim()] = parameter.Substring(parameter.IndexOf('=') + 1);
            command.Execute(context);
        }

        public void Start(string pipelineName, NameValueCollection parameters)
        {
            Start(pipelineName, new ClientPipelineArgs(parameters));
        }

        public void Start(string pipelineName, ClientPipelineArgs args)
        {
            XmlElement[] processors = CorePipeline.GetProcessors(pipelineName);
            for (int index = 0; index < processors.Length && !args.Aborted;)
            {
                args.Suspended = false;
                CorePipeline.Process(processors[index], args);
                if (args.Aborted)
                    break;
                if (!args.Suspended)
                {
                    index++;
                    continue;
                }
                string answer = NextAnswer();
                if (answer == null)
                {
                    ClientResponse.Add("waiting", pipelineName + " waits for an answer");
                    return;
                }
                args.Result = answer;
                args.IsPostBack = true;
            }
        }

        internal string NextAnswer()
        {
            ClientCommand opened = ClientResponse.Commands.LastOrDefault();
            if (RunDialog != null && opened != null && opened.Command == "dialog")
                return RunDialog(opened.Value);
            while (Answers.Count > 0)
            {
                string answer = Answers.Dequeue();
                ClientResponse.Add("answer", answer);
                ClientCommand input = ClientResponse.LastInput;
                string validation = input == null ? string.Empty : input.Arguments["validation"];
                if (validation.Length > 0 && answer.Trim().Length > 0 && answer != "null" && !Regex.IsMatch(answer, validation))
                {
                    ClientResponse.Add("invalid", input.Arguments["validationText"].Replace("$Input", answer));
                    continue;
                }
                return answer;
            }
            return null;
        }
    }

    /// <summary>What the browser posted with the client event.</summary>
    public class ClientRequest
    {
        public ClientRequest()
        {
            Form = new NameValueCollection();
        }

        public NameValueCollection Form { get; private set; }
    }
}
