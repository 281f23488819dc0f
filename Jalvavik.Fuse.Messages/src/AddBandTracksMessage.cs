/*
 * Carries a list of band track items as one serializable message derived from BaseMessage.
 */
using System.Collections.Generic;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class AddBandTracksMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public List<BandTrackListItem> BandTracks { get; set; }
  }
}
