using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class UsbGainMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public byte UsbGain { get; set; }
    }
}
