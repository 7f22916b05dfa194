/*
 * Holds one serializable name and value pair; the parameterless constructor sets both to empty
 * strings, while the other stores its arguments as given.
 */
using System;
using Sitecore;
using Sitecore.Data;

namespace Sitecore.SharedSource.BrightcoveIntegration.SitecoreUtil.Queue
{
    [Serializable]
	public class BrightcoveQueueField
	{
		public string Name;

		public string Value;


        public BrightcoveQueueField()
		{
			Name = String.Empty;
			Value = String.Empty;
		}    

		public BrightcoveQueueField(string strName, string strValue)
		{
			Name = strName;
			Value = strValue;
		}

	}
}
