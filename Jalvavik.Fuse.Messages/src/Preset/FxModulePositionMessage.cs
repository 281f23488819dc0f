/*
 * Lists where each effect module sits as pairs of ModuleDbType and int position;
 * FxModulePositionInfo is a plain record, not a message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages.Preset
{
  [DataContract]
  public class FxModulePositionInfo
  {
    [DataMember(Order=1)]
    public ModuleDbType ModuleType { get; set; }

    [DataMember(Order = 2)]
    public int Position { get; set; }
  }

  [DataContract]
  public class FxModulePositionMessage : BaseMessage
  {
    [DataMember(Order = 1)]
    public List<FxModulePositionInfo> FxModulePositions { get; set; }
  }
}
