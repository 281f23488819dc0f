using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;



namespace Jalvavik.Fuse.PresetLib {
    [DataContract]
    public class PresetListItem : MediaLibraryItem
    {
        #region constructors

        /// <summary>PresetItem constructor for compatibility with serialized XML</summary>
        public PresetListItem() : base() {
            // DataContractSerializer does not run this constructor when deserializing, so Tags can
            // still be null on a loaded item if the XML lacks it. CopyInto allows for that.
            Tags = new List<string>();
        }

        #endregion constructors
        #region properties

        /// <summary>
        /// ProductId used in a factory preset.  Values range from 200 - 599.
        /// </summary>
        [DataMember(Order = 101)]
        public int ProductId {
            get;
            set;
        }

        /// <summary>
        /// Convenient method to return the slot as an int
        /// in location Amp or null if not a location Amp.
        /// </summary>
        public int? AmpSlot {
            get { 
                if (Location == MediaLocation.Amp) {
                    int slot;
                    // A Path that does not parse leaves slot at 0, so an Amp item always gets a
                    // number, never null: "12" gives 12, "x" gives 0.
                    int.TryParse(Path, out slot);
                    return slot;
                }

                return null;
            }
        }

        /// <summary>The list of tags that represent the preset</summary>
        [DataMember(Order = 102)]
        public List<string> Tags {
            get;
            set;
        }

        [DataMember(Order = 103)]
        public string PresetType { get; set; }

        #endregion properties

        #region implementation

        /// <summary>
        /// Copy the values and list items of this object into another
        /// </summary>
        /// <param name="libraryItem">the preset item to copy into.</param>
        public void CopyInto(PresetListItem libraryItem) {
            libraryItem.ProductId = ProductId;
            // A new list, so later tag edits on either item don't reach the other; null stays
            // null.
            libraryItem.Tags = Tags == null ? null : new List<string>(Tags);
            libraryItem.PresetType = PresetType;

            base.CopyInto(libraryItem);
        }

        #endregion implementation
    }
}
