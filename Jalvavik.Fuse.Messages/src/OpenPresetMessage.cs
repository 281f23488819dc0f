/*
 * Identifies a preset by its path and also carries the preset data as a string.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class OpenPresetMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public string PresetPath { get; set; }

        [DataMember( Order = 2 )]
        public string PresetData { get; set; }
    }
}
