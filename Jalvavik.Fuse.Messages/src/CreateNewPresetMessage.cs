/*
 * Requests a new preset, carrying the author name and an int product identifier as serialized
 * members one and two.
 */
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class CreateNewPresetMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string AuthorName { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 2)]
    public int ProductId { get; set; }
  }
}
