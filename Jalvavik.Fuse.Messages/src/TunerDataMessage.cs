/*
 * Reports the nearest tone and an integer offset from that tone.
 */
using System.Runtime.Serialization;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class TunerDataMessage : BaseMessage
    {
        /// <summary>
        /// Nullable, so it may hold no tone at all.
        /// </summary>
        [DataMember( Order = 1 )]
        public Tone? NearestTone { get; set; }

        [DataMember( Order = 2 )]
        public int OffsetFromTone { get; set; }
    }
}
