using System.Collections.Generic;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// A message class to represent a collection of BandTrackListingItems
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class BandTrackListingMessage : MediaLibraryListingMessage
  {
    /// <summary>
    /// Gets or sets a list of BandTracks as described by BandTrackListItem clas
    /// <see cref="BandTrackListItem>"/>
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public List<BandTrackListItem> BandTracks { get; set; }
  }

  /// <summary>
  /// A message class to represent the deletion of a bandTrack item
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class DeleteBandTrackMessage : BaseMessage
  {
    /// <summary>
    /// Gets or sets the path to the bandTrack file to delete
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public string BandTrackName { get; set; }

    /// <summary>
    /// Gets or sets the location of the media file
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public MediaLocation MediaLibraryLocation { get; set; }

    /// <summary>
    /// Gets or sets the type and location for the Amp Media File
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 4)]
    public FileLocations AmpMediaTypeAndLocation { get; set; }
  }

  /// <summary>
  /// Plural counterpart of DeleteBandTrackMessage, but it carries whole BandTrackListItem entries
  /// instead of a name plus locations.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class DeleteBandTracksMessage : BaseMessage
  {
    /// <summary>
    /// After a protobuf-net round trip an empty list can arrive as null; treat both as nothing to
    /// delete.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public List<BandTrackListItem> BandTracks { get; set; }
  }
}
