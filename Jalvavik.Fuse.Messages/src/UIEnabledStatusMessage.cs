/*
 * Carries one flag telling whether the UI is enabled.
 */
using Jalvavik.Fuse.GeneralUtil;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class UIEnabledStatusMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public bool IsEnabled { get; set; }
    }
}
