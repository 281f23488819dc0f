/*
 * Holds two small messages: a byte USB gain value, and a preset-modified flag tied to a
 * KnobPosition.
 */
using System.Runtime.Serialization;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  [DataContract]
  public class UsbGainMessage : BaseMessage
  {
    [DataMember(Order = 1)]
    public byte UsbGain { get; set; }
  }
  [DataContract]
  public class PresetModifiedMessage : BaseMessage
  {
    [DataMember(Order = 1)]
    public bool IsModified { get; set; }
    [DataMember(Order = 2)]
    public KnobPosition KnobType { get; set; }
  }
}
