using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// Message for Saving a preset To amp.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class SavePresetToAmpMessage : BaseMessage
  {
    /// <summary>
    /// gets of sets the name in which to save the preset
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string NewName { get; set; }
    /// <summary>
    /// gets or sets the slot of the amp in which to save the preset.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public byte Slot { get; set; }
    /// <summary>
    /// Gets or sets the Author Name.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public string AuthorName { get; set; }
  }

  /// <summary>
  /// Message for Saving a preset to an SDCard.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class SavePresetToSDCardMessage : BaseMessage
  {
    /// <summary>
    /// Gets or Sets the path of the preset to save to the SD card
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string PresetPath { get; set; }
  }
}
