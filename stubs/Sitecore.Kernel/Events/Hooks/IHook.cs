// Stand-in for the host's hooks: each <hooks><hook type="..."> object (its <param> children are the
// constructor's arguments) is made and initialised once at start by the initialize pipeline's
// LoadHooks processor (the stand-in's base configuration).
using System.Linq;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Pipelines;

namespace Sitecore.Events.Hooks
{
    public interface IHook
    {
        void Initialize();
    }

    public class LoadHooks
    {
        public void Process(PipelineArgs args)
        {
            XmlNode hooks = Factory.GetConfigNode("hooks");
            if (hooks == null)
                return;
            foreach (XmlElement node in hooks.SelectNodes("hook").OfType<XmlElement>())
                ((IHook)Factory.CreateObject(node, true)).Initialize();
        }
    }
}
