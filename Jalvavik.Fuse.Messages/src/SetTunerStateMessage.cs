/*
 * Three independent flags for the tuner: its state, a snap-to state and a mute state.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class SetTunerStateMessage : BaseMessage
    {
        [DataMember(Order = 1)]
        public bool TunerState { get; set; }
        [DataMember(Order = 2)]
        public bool SnapToState { get; set; }
        [DataMember(Order = 3)]
        public bool TunerMuteState { get; set; }
    }
}
