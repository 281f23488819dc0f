/*
 * Carries a single PhraseSamplerButton value, naming which sampler button the message is about.
 */
using Jalvavik.Fuse.GeneralUtil;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
	public class PhraseSamplerButtonPressMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public PhraseSamplerButton Button { get; set; }
    }
}
