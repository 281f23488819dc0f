/*
 * Describes an import from a preset: six flags choose which groups of settings to take, and the
 * preset is given both by file name and by a data string.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class ImportFromPresetMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public bool ImportAmpSettings { get; set; }

        [DataMember( Order = 2 )]
        public bool ImportStmpSettings { get; set; }

        [DataMember( Order = 3 )]
        public bool ImportModSettings { get; set; }

        [DataMember( Order = 4 )]
        public bool ImportDlySettings { get; set; }

        [DataMember( Order = 5 )]
        public bool ImportRvbSettings { get; set; }

        [DataMember( Order = 6 )]
        public bool ImportBandSettings { get; set; }

        /// <summary>
        /// Nothing here ties these two strings together, and either may be null.
        /// </summary>
        [DataMember( Order = 7 )]
        public string PresetFileName { get; set; }

        [DataMember( Order = 8 )]
        public string PresetData { get; set; }
    }
}
