namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// Message that tells fuse to restore factory settings.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class FactoryRestoreMessage : BaseMessage
  {
  }
}
