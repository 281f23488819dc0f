/*
 * Carries one error text string as its only serialized member.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class ShowErrorMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public string ErrorMessage { get; set; }
    }
}
