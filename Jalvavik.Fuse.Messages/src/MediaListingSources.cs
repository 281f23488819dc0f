/*
 * Bit flags naming where media listings come from, and the values combine: for example, Computer |
 * Amp = 2 + 4 = 6.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [Flags]
    [DataContract]
    public enum MediaListingSources
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Search = 1,
        [EnumMember]
        Computer = 2,
        [EnumMember]
        Amp = 4,
        [EnumMember]
        SDCard = 8,
        [EnumMember]
        Web = 16,
        /// <summary>
        /// Equals 1 + 2 + 4 + 8 + 16 = 31.
        /// </summary>
        [EnumMember]
        All = Search | Computer | Amp | SDCard | Web
    }
}
