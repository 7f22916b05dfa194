/*
 * Extends Operation with a player ID and an optional Player payload. The shorter constructor
 * leaves the payload null, and every value stays fixed once the object is built.
 */
using Sitecore.Ooyala.Provider.Logic.Publish;

namespace Sitecore.Ooyala.Provider.Logic.Synchronization
{
    public class PublishOperation : Operation
    {
        public PublishOperation(string id, OperationType type) : base(type)
        {
            ID = id;
            Player = null;
        }
        public PublishOperation(string id, OperationType type, Player player) : base(type)
        {
            ID = id;
            Player = player;
        }
        #region Properties
        public string ID { get; private set; }
        public Player Player { get; private set; }
        #endregion
    }
}
