/*
 * A memberless message whose type alone requests firmware update instructions.
 */
namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class FirmwareUpdateInstructionsMessage : BaseMessage
  {
  }
}
