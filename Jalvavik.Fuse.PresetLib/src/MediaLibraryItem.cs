/*
 * Abstract base for catalogue entries such as band tracks, presets and knob settings. It holds the
 * shared name, author, rating, genres, description, location, path and web id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.PresetLib
{
    /// <summary>
    /// The ProtoInclude tags 301–303 let protobuf record which subclass an item is, so a derived
    /// item reads back as the same type. Base members use orders 1–8, and subclasses number their
    /// members from 9.
    /// </summary>
    [DataContract]
    [ProtoInclude(301, typeof(BandTrackListItem))]
    [ProtoInclude(302, typeof(PresetListItem))]
    [ProtoInclude(303, typeof(FXKnobListItem))]
    public abstract class MediaLibraryItem
    {
        public MediaLibraryItem()
        {
            // Starts with an empty genre list rather than null.
            this.Genres = new List<Genre>();
        }

        [DataMember(Order=1)]
        public String Name { get; set; }

        [DataMember(Order = 2)]
        public String Author { get; set; }

        [DataMember(Order = 3)]
        public Decimal? Rating { get; set; }

        [DataMember(Order = 4)]
        public List<Genre> Genres { get; set; }

        [DataMember(Order = 5)]
        public String Description { get; set; }

        [DataMember(Order = 6)]
        public MediaLocation Location { get; set; }

        [DataMember(Order = 7)]
        public String Path { get; set; }

        [DataMember(Order = 8)]
        public UInt64? WebId { get; set; }

        /// <summary>
        /// Copies every shared field into the target. A new genre list is created so that later
        /// adds or removes on one item do not change the other. The Genre objects themselves are
        /// shared, and a null list stays null.
        /// </summary>
        protected void CopyInto(MediaLibraryItem mediaLibraryItem)
        {
            mediaLibraryItem.Author = this.Author;
            mediaLibraryItem.Description = this.Description;
            mediaLibraryItem.Genres = this.Genres == null ? null : new List<Genre>(this.Genres);
            mediaLibraryItem.Location = this.Location;
            mediaLibraryItem.Name = this.Name;
            mediaLibraryItem.Path = this.Path;
            mediaLibraryItem.Rating = this.Rating;
            mediaLibraryItem.WebId = this.WebId;
        }
    }
}
