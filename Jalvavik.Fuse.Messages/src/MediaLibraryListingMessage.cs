using System;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// ProtoInclude tags 401 and 402 identify the subtype on the wire; changing either breaks
  /// messages that are already serialized. A new subtype needs its own unused tag that does not
  /// clash with this class's member numbers.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  [ProtoBuf.ProtoInclude(402, typeof(BandTrackListingMessage))]
  [ProtoBuf.ProtoInclude(401, typeof(PresetListingMessage))]
  public abstract class MediaLibraryListingMessage : BaseMessage
  {

    /// <summary>
    /// Gets or sets the Source of items to display in listing. Example: AmpListMediaSource and/or MyJalvavikMediaSource
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public MediaListingSources MediaListingSources { get; set; }

    /// <summary>
    /// Gets or sets the Index of the Page to display for paging through the data
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 4)]
    public UInt16 PageIndex { get; set; }

    /// <summary>
    /// Gets or sets the Number of Total Pages to display for paging through the data
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 5)]
    public int TotalPages { get; set; }

    /// <summary>
    /// Gets or sets the text to restrict the returned results
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 8)]
    public string SearchText { get; set; }

    /// <summary>
    /// Gets or sets the sources checked to restrict the returned results
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 9)]
    public int SearchedSources { get; set; }
  }
}
