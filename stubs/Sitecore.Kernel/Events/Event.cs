// Stand-in for the host's events: RaiseEvent calls each <events><event name="..."><handler type method/>
// of the configuration, in order, with (sender, SitecoreEventArgs). Handler objects are made once.
using System;
using System.Linq;
using System.Xml;
using Sitecore.Configuration;

namespace Sitecore.Events
{
    public static class Event
    {
        /// <summary>
        /// Nothing is returned here. Sitecore's RaiseEvent returns an EventResult.
        /// </summary>
        public static void RaiseEvent(string eventName, params object[] parameters)
        {
            var args = new SitecoreEventArgs(eventName, parameters);
            XmlNode node = Factory.GetConfigNode("events/event[@name='" + eventName + "']");
            if (node == null)
                return;
            foreach (XmlElement handler in node.SelectNodes("handler").OfType<XmlElement>())
                Factory.Invoke(Factory.GetSharedObject(handler), handler.GetAttribute("method"), null, args);
        }

        public static object ExtractParameter(EventArgs args, int index)
        {
            var sitecoreArgs = args as SitecoreEventArgs;
            return sitecoreArgs != null && index < sitecoreArgs.Parameters.Length ? sitecoreArgs.Parameters[index] : null;
        }
    }

    public class SitecoreEventArgs : EventArgs
    {
        public SitecoreEventArgs(string eventName, object[] parameters)
        {
            EventName = eventName;
            Parameters = parameters;
        }

        public string EventName { get; private set; }

        public object[] Parameters { get; private set; }
    }
}
