/*
 * Wraps a single FXModule from the preset library in the AmpModule property.
 */
using System.Runtime.Serialization;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class LoadAmpModuleMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public FXModule AmpModule { get; set; }
    }
}
