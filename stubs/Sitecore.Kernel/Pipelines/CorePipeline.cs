// Stand-in for the host's pipelines: CorePipeline.Run calls each <processor type method> of
// <pipelines><NAME> (or <processors><NAME>) in order, until the args are aborted. Processors are made
// once per pipeline node; their child elements set their properties.
using System.Linq;
using System.Xml;
using Sitecore.Configuration;

namespace Sitecore.Pipelines
{
    public static class CorePipeline
    {
        public static void Run(string pipelineName, PipelineArgs args)
        {
            foreach (XmlElement node in GetProcessors(pipelineName))
            {
                Process(node, args);
                if (args.Aborted)
                    break;
            }
        }

        /// <summary>The processors of &lt;pipelines&gt;&lt;NAME&gt;, else of &lt;processors&gt;&lt;NAME&gt;, in order.</summary>
        internal static XmlElement[] GetProcessors(string pipelineName)
        {
            XmlNode pipeline = Factory.GetConfigNode("pipelines/" + pipelineName) ?? Factory.GetConfigNode("processors/" + pipelineName, true);
            return pipeline.SelectNodes("processor").OfType<XmlElement>().ToArray();
        }

        /// <summary>Calls the processor's method (its "method" attribute, else Process) with the args.</summary>
        internal static void Process(XmlElement node, PipelineArgs args)
        {
            Factory.Invoke(Factory.GetSharedObject(node), node.HasAttribute("method") ? node.GetAttribute("method") : "Process", args);
        }
    }

    public class PipelineArgs
    {
        public bool Aborted { get; private set; }

        public void AbortPipeline()
        {
            Aborted = true;
        }

        /// <summary>The messages that processors leave (kept with the args; no caller reads them).</summary>
        private readonly System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();

        public void AddMessage(string message)
        {
            messages.Add(message);
        }
    }
}
