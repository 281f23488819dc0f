using System.Linq;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// Represents a Download Preset Message from the Amp
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class DownloadPresetFromAmpMessage : BaseMessage
  {
    /// <summary>
    /// Gets or sets the Amp Slot to download the preset from
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public int AmpSlot { get; set; }
  }

  /// <summary>
  /// Represents a Download Preset Message from the SD Card
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class DownloadPresetFromSDCardMessage : BaseMessage
  {
    /// <summary>
    /// Selects the SD card preset by name, whereas DownloadPresetFromAmpMessage selects it by slot
    /// number.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string PresetName { get; set; }
  }
}
