/*
 * Carries a single path string naming the preset to select.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class SelectPresetMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public string PathToSelect { get; set; }
    }
}
