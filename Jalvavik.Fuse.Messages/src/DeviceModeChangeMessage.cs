using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// Defines a device mode change from the user.
  /// <seealso cref="Jalvavik.Fuse.GeneralUtil.DeviceModeEnum"/>
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class DeviceModeChangeMessage : BaseMessage
  {
    /// <summary>
    /// Gets or sets the index for the device mode that the user set.
    /// <seealso cref="Jalvavik.Fuse.GeneralUtil.DeviceModeEnum"/>
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public DeviceModeEnum DeviceModeIndex { get; set; }
  }
}
