using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    /// <summary>
    /// An event that describes progress of the current upgrade
    /// </summary>
    [DataContract]
    public class VersionUpgradeProgressMessage : BaseMessage
    {
        /// <summary>
        /// A double, so fractional progress is carried without rounding to whole numbers.
        /// </summary>
        [DataMember( Order = 1 )]
        public double PercentComplete { get; set; }

        [DataMember( Order = 2 )]
        public string Status { get; set; }
    }
}
