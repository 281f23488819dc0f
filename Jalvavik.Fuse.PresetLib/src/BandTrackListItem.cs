/*
 * A media library entry for a backing track that adds the track's band type, storage location and
 * size in bytes to the shared catalogue fields. Its DataMember orders 9–11 continue after the base
 * class's 1–8.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.PresetLib
{
    using ProtoBuf;

    [DataContract]
    public class BandTrackListItem : MediaLibraryItem
    {
        [DataMember(Order = 9)]
        public BandTypeOptions TrackType { get; set; }

        [DataMember(Order = 10)]
        public FileLocations TrackLocation { get; set; }

        [DataMember(Order = 11)]
        public int NumBytes { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public String DisplayName
        {
            get
            {
                // Only tracks stored at the FUSE location are labelled "PC"; every other location
                // is labelled "Amp".
                if (TrackLocation != FileLocations.eFILE_LOCATION_FUSE)
                {
                    return "Amp - " + Name;
                }
                return "PC - " + Name;
            }
        }

        /// <summary>
        /// Copies this class's three fields, then the base fields, so the target ends up holding
        /// every value of this entry.
        /// </summary>
        public void CopyInto(BandTrackListItem otherListing)
        {
            otherListing.TrackType = TrackType;
            otherListing.TrackLocation = TrackLocation;
            otherListing.NumBytes = NumBytes;
            base.CopyInto(otherListing);
        }

        public BandTrackListItem()
        {
        }
    }
}
