/*
 * Wraps a single FxParameter from the preset library for serialization.
 */
using System.Runtime.Serialization;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class FxParamAdjustMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public FxParameter ChangedParameter { get; set; }
    }
}
