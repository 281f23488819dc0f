/*
 * Reports firmware update progress as a percentage value, an error text, and a flag for whether a
 * restart is allowed.
 */
namespace Jalvavik.Fuse.Messages.FirmwareUpdate
{
  [System.Runtime.Serialization.DataContract]
  public class FirmwareUpdateProgressMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public double PercentComplete { get; set; }
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public string ErrorMessage { get; set; }
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public bool CanRestart { get; set; }
  }
}
