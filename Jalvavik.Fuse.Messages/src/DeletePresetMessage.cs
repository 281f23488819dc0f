using System.Collections.Generic;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// A message class that represents the deletion of a preset
  /// regardless of location
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class DeletePresetMessage : BaseMessage
  {
    /// <summary>
    /// Gets or sets the path of the preset to delete
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string PresetPath { get; set; }
  }
  /// <summary>
  /// Batch form of DeletePresetMessage; each entry is a path like PresetPath.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class DeletePresetsMessage : BaseMessage
  {
    /// <summary>
    /// An empty list can come through as null after a protobuf-net round trip.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public List<string> PresetPaths { get; set; }
  }
}
