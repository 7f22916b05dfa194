/*
 * Describes one synchronization change. Operation carries only the kind of change (add, delete,
 * update or move), which is fixed at construction. LabelOperation keys the change by label ID and
 * MediaOperation keys it by embed code, and each can carry an optional new Label or MediaObject.
 * Nothing can be changed once the object is built.
 */
using Sitecore.Ooyala.Provider.Logic.MediaObjects;

namespace Sitecore.Ooyala.Provider.Logic.Synchronization
{
    public class Operation
    {
        public Operation(OperationType type)
        {
            Type = type;
        }

        public enum OperationType
        {
            Add, Delete, Update, Move
        }

        #region Properties
        public OperationType Type { get; private set; }
        #endregion
    }
    public class LabelOperation : Operation
    {
        /// <summary>
        /// Sets no payload, so Label is null and anyone reading it must check for that.
        /// </summary>
        public LabelOperation(string id, OperationType type) : base(type)
        {
            ID = id;
            Label = null;
        }
        public LabelOperation(string id, OperationType type, Label label) : base(type)
        {
            ID = id;
            Label = label;
        }
        #region Properties
        public string ID { get; private set; }
        public Label Label { get; private set; }
        #endregion
    }

    public class MediaOperation : Operation
    {
        /// <summary>
        /// Sets no payload, so MediaObject is null and only EmbedCode identifies the media.
        /// </summary>
        public MediaOperation(string embedCode, OperationType type) : base(type)
        {
            EmbedCode = embedCode;
            MediaObject = null;
        }
        public MediaOperation(string embedCode, OperationType type, MediaObject mediaObject) : base(type)
        {
            EmbedCode = embedCode;
            MediaObject = mediaObject;
        }
        #region Properties
        public string EmbedCode { get; private set; }
        public MediaObject MediaObject { get; private set; }
        #endregion
    }
}
