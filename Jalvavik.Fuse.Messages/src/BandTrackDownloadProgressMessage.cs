/*
 * Reports download progress for a named band track file, with the progress given as a double.
 */
using System;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class BandTrackDownloadProgressMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string FileName { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 2)]
    public double Progress { get; set; }
  }
}
