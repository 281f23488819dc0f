/*
 * Pairs a module type of FxDbDocFxTypes with a PedalColors value; both types come from other
 * libraries.
 */
using System.Runtime.Serialization;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class PedalColorMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public FxDbDocFxTypes ModuleType { get; set; }

        [DataMember( Order = 2 )]
        public PedalColors Color { get; set; }
    }
}
