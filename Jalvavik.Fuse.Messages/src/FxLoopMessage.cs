/*
 * Carries a single bypass flag for the effects loop.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
  [DataContract]
  public class FxLoopMessage : BaseMessage
  {
    [DataMember(Order = 1)]
    public bool BypassStatus { get; set; }
  }
}
