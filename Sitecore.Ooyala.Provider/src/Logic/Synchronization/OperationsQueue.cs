/*
 * A first-in, first-out queue of Operation items; the collection constructor enqueues them in
 * enumeration order.
 */
using System.Collections.Generic;

namespace Sitecore.Ooyala.Provider.Logic.Synchronization
{
  public class OperationsQueue : Queue<Operation>
  {
    public OperationsQueue()
      : base()
    { }

    public OperationsQueue(IEnumerable<Operation> collection)
      : base(collection)
    { }
  }
}
