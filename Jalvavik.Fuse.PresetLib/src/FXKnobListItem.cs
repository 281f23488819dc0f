using System.Runtime.Serialization;

namespace Jalvavik.Fuse.PresetLib
{
    /// <summary>
    /// An effect preset stored under an effects knob of the amp, listed in the media library.
    /// </summary>
    [DataContract]
    public class FXKnobListItem : MediaLibraryItem
    {
    }
}
