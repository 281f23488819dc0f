/*
 * Requests saving a preset file, given by its path, to a byte-numbered amp slot under the supplied
 * preset name.
 */
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class SavePresetFileToAmpMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string FilePath { get; set; }
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public string PresetName { get; set; }
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public byte AmpSlot { get; set; }
  }
}
