using System.Collections.Generic;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  /// <summary>
  /// a message used to return a list of presets found in a directory
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  [ProtoBuf.ProtoInclude(201, typeof(AddPresetsMessage))]
  public class PresetListMessage : BaseMessage
  {
    /// <summary>
    /// gets or sets the list of Presets
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public List<PresetListItem> Presets { get; set; }
  }
  /// <summary>
  /// Adds no members; only the ProtoInclude tag 201 on its base tells it apart on the wire.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class AddPresetsMessage : PresetListMessage
  {
  }
}
