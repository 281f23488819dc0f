/*
 * Reports a PhraseSamplerState together with a flag for whether media is playing; the two are
 * independent fields.
 */
using Jalvavik.Fuse.GeneralUtil;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
	public class PhraseSamplerStateMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public bool IsMediaPlaying { get; set; }

        [DataMember( Order = 2 )]
        public PhraseSamplerState SamplerState { get; set; }
    }
}
