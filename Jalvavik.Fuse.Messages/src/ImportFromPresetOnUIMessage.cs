/*
 * Three import flags, for amp, FX and band, with no preset file name or data carried.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class ImportFromPresetOnUIMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public bool ImportAmpSettings { get; set; }

        [DataMember( Order = 2 )]
        public bool ImportFXSettings { get; set; }

        [DataMember( Order = 3 )]
        public bool ImportBandSettings { get; set; }
    }
}
