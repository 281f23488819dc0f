/*
 * Wraps a single BandModule from PresetLib in a serializable message derived from BaseMessage.
 */
using Jalvavik.Fuse.PresetLib;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class BandModuleMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public BandModule BandModule { get; set; }
  }
}
