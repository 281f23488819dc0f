/*
 * Carries no data; its type alone is the whole content of the message.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class AmpMemoryIsLockedMessage : BaseMessage
    {
    }
}
