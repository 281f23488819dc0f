/*
 * Carries one flag telling whether the SD card is mounted.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class SDCardStatusMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public bool IsMounted { get; set; }
    }
}
