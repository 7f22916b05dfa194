/*
 * Models service labels as a tree. A Label is read either from a Sitecore item or from service
 * JSON, and each one starts with an empty LabelsTree of children. LabelsTree is a list of labels
 * that can be searched by ID through every level. Links to parents are kept only as ParentId
 * strings, and no code here places a label under its parent. MediaListCarcass is a plain list of
 * CarcassElement entries.
 */
using Newtonsoft.Json.Linq;

using Sitecore.Data.Items;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Provider.Logic.MediaObjects
{
    using System.Collections.Generic;

    public class Label
    {
        #region Properties
        public string ID { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string ParentId { get; set; }
        public LabelsTree Children { get; set; }
        #endregion

        public Label()
        {
        }

        /// <summary>
        /// Reads the label from its item (Templates.Label fields). An empty parent ID becomes null, as
        /// the service sends it for a top-level label.
        /// </summary>
        public Label(Item item)
        {
            ID = item[Templates.Label.ID];
            Name = item[Templates.Label.Name];
            FullName = item[Templates.Label.FullName];
            ParentId = string.IsNullOrEmpty(item[Templates.Label.ParentId]) ? null : item[Templates.Label.ParentId];
            Children = new LabelsTree();
        }

        /// <summary>
        /// Copies the id, name, full_name and parent_id fields as strings. A missing key or a JSON
        /// null gives a null property, so a top-level label ends up with a null ParentId.
        /// </summary>
        public static Label Parse(JObject labObj)
        {
            return new Label
            {
                ID = (string) labObj["id"],
                Name = (string) labObj["name"],
                FullName = (string) labObj["full_name"],
                ParentId = (string) labObj["parent_id"],
                Children = new LabelsTree()
            };
        }

        /// <summary>
        /// Parses the text as one JSON object and then maps it as the JObject overload does; text
        /// that is not a JSON object throws.
        /// </summary>
        public static Label Parse(string text)
        {
            JObject jLabel = JObject.Parse(text);

            return new Label
            {
                ID = (string)jLabel["id"],
                Name = (string)jLabel["name"],
                FullName = (string)jLabel["full_name"],
                ParentId = (string)jLabel["parent_id"],
                Children = new LabelsTree()
            };
        }
    }

    public class LabelsTree : List<Label>
    {
        /// <summary>
        /// Searches depth-first: each label is checked, then its whole subtree, before the next
        /// sibling, and the first match is returned. The result is null when nothing matches. Every
        /// label reached needs a non-null Children, which the default constructor does not set.
        /// </summary>
        public Label FindLabelByID(string id)
        {
            foreach (var label in this)
            {
                if (label.ID == id) return label;

                var foundLabel = label.Children.FindLabelByID(id);

                if (foundLabel != null) return foundLabel;
            }

            return null;
        }
    }
    
    public class MediaListCarcass : List<CarcassElement>
    {}
}
