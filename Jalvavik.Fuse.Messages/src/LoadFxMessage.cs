/*
 * Wraps a single FXModule, the same type LoadAmpModuleMessage carries, as ChangedModule.
 */
using System.Runtime.Serialization;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class LoadFxMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public FXModule ChangedModule { get; set; }
    }
}
