/*
 * A memberless message; its type alone signals that firmware needs updating.
 */
namespace Jalvavik.Fuse.Messages.FirmwareUpdate
{
  [System.Runtime.Serialization.DataContract]
  public class NeedFirmwareUpdateMessage : BaseMessage
  {
  }
}
