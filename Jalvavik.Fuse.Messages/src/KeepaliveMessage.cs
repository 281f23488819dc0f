/*
 * Carries one string of log text as its only data member.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class KeepaliveMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public string LogMessages { get; set; }
    }
}
