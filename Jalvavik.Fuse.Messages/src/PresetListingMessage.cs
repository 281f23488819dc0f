using System.Collections.Generic;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// A message class to represent a collection of PresetListingItems
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class PresetListingMessage : MediaLibraryListingMessage
  {
    /// <summary>
    /// Gets or sets a list of Presets as described by the PresetListingItem class
    /// <see cref="PresetListItem>"/>
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public List<PresetListItem> Presets { get; set; }
  }
}
