namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// Message type to inform the backend to update the Media Library
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class RefreshMediaLibraryMessage : BaseMessage
  {
  }
}
