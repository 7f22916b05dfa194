// Stand-in for the host's scheduler (continued from Program.cs): one run of an agent of <scheduling>, made
// from its configuration node as the scheduler makes it, then its method (attribute "method", else
// Execute) called once.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml;
using Sitecore.Configuration;

namespace Host
{
    public static partial class Program
    {
        /// <summary>NAME is the agent's class name, with or without its namespace.</summary>
        private static int Agent(string name)
        {
            XmlNode scheduling = Factory.GetConfigNode("scheduling");
            XmlElement node = scheduling == null ? null : scheduling.SelectNodes("agent").OfType<XmlElement>().FirstOrDefault(agent =>
            {
                string type = agent.GetAttribute("type").Split(',')[0].Trim();
                return name.Equals(type, StringComparison.OrdinalIgnoreCase) || name.Equals(type.Substring(type.LastIndexOf('.') + 1), StringComparison.OrdinalIgnoreCase);
            });
            if (node == null)
                return NotFound("agent " + name);
            object agentObject = Factory.CreateObject(node, true);
            string method = node.HasAttribute("method") ? node.GetAttribute("method") : "Execute";
            Call(agentObject.GetType().GetMethod(method, Type.EmptyTypes), agentObject, null);
            Console.WriteLine("agent: {0}.{1} ran", agentObject.GetType().FullName, method);
            return 0;
        }

        /// <summary>Calls a method of a module's object, passing on what it throws.</summary>
        private static object Call(MethodInfo method, object target, object[] parameters)
        {
            try
            {
                return method.Invoke(target, parameters);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
