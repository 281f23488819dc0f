/*
 * Carries one value of the two-member AmpMode enum declared below.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public enum AmpMode
    {
        /// <summary>
        /// EnumMember without a Value serializes by member name.
        /// </summary>
        [EnumMember]
        MassStorage,
        [EnumMember]
        HIDAudio
    }

    [DataContract]
    public class AmpModeMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public AmpMode Mode { get; set; }
    }
}
