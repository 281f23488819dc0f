using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// Defines and expression pedal message that contains the fx module 
  /// that represents the settings for the expression pedal.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class ExpressionPedalMessage : BaseMessage
  {
    /// <summary>
    /// Gets or sets the exp module.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public ExpressionPedalModule ExpressionPedalModule { get; set; }

    /// <summary>
    /// Gets or sets the heel setting.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public ushort VolumeHeelSetting { get; set; }

    /// <summary>
    /// Gets or sets the toe setting.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public ushort VolumeToeSetting { get; set; }
  }
}
