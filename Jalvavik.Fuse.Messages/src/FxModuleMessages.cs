/*
 * Defines two messages keyed by ModuleDbType: one sets a module's activation status, the other its
 * bypass mode.
 */
using System.Runtime.Serialization;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  [DataContract]
  public class FxModuleActivationStateMessage : BaseMessage
  {
    [DataMember(Order = 1)]
    public ModuleDbType ModuleType { get; set; }

    [DataMember(Order = 2)]
    public bool Status { get; set; }
  }

  [DataContract]
  public class FxModuleBypassModeMessage : BaseMessage
  {
    [DataMember(Order = 1)]
    public ModuleDbType ModuleType { get; set; }

    /// <summary>
    /// A raw byte; no enum here constrains which bypass modes are valid.
    /// </summary>
    [DataMember(Order=2)]
    public byte BypassMode { get; set; }
  }

  
}
