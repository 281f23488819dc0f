using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// message to update the bandTrack metadata in the database. If the fileLocation 
  /// did not change, name change may apply, otherwise all metadata should be added
  /// to the database
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class UpdateBandTrackListingMessage : BaseMessage
  {
    /// <summary>
    /// OldPath locates the existing database entry, so it must be the path from before any rename
    /// or move.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string OldPath { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 2)]
    public BandTrackListItem BandTrackListing { get; set; }
  }
  /// <summary>
  /// message to update the preset metadata in the database. If the fileLocation 
  /// did not change, name change may apply, otherwise all metadata should be added
  /// to the database
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class UpdatePresetListingMessage : BaseMessage
{
    /// <summary>
    /// Same role as OldPath in UpdateBandTrackListingMessage.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string OldPath { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 2)]
    public PresetListItem PresetListing { get; set; }
  }
}
