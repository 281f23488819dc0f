/*
 * Gives a new name and an author name; member orders start at 2 here.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class SaveCurrentPresetMessage : BaseMessage
    {
        [DataMember( Order = 2 )]
        public string NewName { get; set; }

        [DataMember( Order = 3 )]
        public string AuthorName { get; set; }
    }
}
