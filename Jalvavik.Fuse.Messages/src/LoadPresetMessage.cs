/*
 * Carries one complete Preset from the preset library as its only data member.
 */
using System.Runtime.Serialization;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class LoadPresetMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public Jalvavik.Fuse.PresetLib.Preset Preset { get; set; }
    }
}
