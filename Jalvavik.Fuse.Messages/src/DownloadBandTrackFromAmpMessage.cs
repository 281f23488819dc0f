/*
 * Requests a band track download by file name and FileLocations value; its serialized members are
 * numbered from Order 2.
 */
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class DownloadBandTrackFromAmpMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public string FileName { get; set; }
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public FileLocations Location { get; set; }
  }
}
