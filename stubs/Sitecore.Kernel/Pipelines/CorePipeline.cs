// Stand-in for the host's pipelines: CorePipeline.Run calls each <processor type method> of
// <pipelines><NAME> (or <processors><NAME>) in order, until the args are aborted. Processors are made
// once per pipeline node; their child elements set their properties.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Sitecore.Configuration;

namespace Sitecore.Pipelines
{
    public static class CorePipeline
    {
        private static readonly Dictionary<XmlNode, object> Processors = new Dictionary<XmlNode, object>();

        public static void Run(string pipelineName, PipelineArgs args)
        {
            Run(pipelineName, args, true);
        }

        public static void Run(string pipelineName, PipelineArgs args, bool failIfNotExists)
        {
            XmlNode pipeline = Factory.GetConfigNode("pipelines/" + pipelineName) ?? Factory.GetConfigNode("processors/" + pipelineName, failIfNotExists);
            if (pipeline == null)
                return;
            foreach (XmlElement node in pipeline.SelectNodes("processor").OfType<XmlElement>())
            {
                object processor;
                lock (Processors)
                {
                    if (!Processors.TryGetValue(node, out processor))
                        Processors[node] = processor = Factory.CreateObject(node, true);
                }
                string methodName = node.HasAttribute("method") ? node.GetAttribute("method") : "Process";
                Factory.Invoke(processor, methodName, args);
                if (args.Aborted)
                    break;
            }
        }
    }

    public class PipelineArgs
    {
        public bool Aborted { get; private set; }

        public void AbortPipeline()
        {
            Aborted = true;
        }
    }
}
