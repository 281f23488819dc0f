/*
 * Carries the current preset; its type is fully qualified because plain Preset names the
 * Messages.Preset namespace here.
 */
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class MediaLibrarySyncMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public Jalvavik.Fuse.PresetLib.Preset CurrentPreset { get; set; }
  }
}
