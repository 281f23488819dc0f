using System;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms
{
    /// <summary>A preset stored in one of the amp's slots.</summary>
    public class PresetListItemEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only by the constructor; the reference is kept as passed, not copied.
        /// </summary>
        public Preset Preset { get; private set; }

        public PresetListItemEventArgs(Preset preset)
        {
            this.Preset = preset;
        }
    }

    /// <summary>A preset data packet the amp sent (system settings, a save on the amp).</summary>
    public class PresetDataEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only by the constructor, so every handler sees the same message instance.
        /// </summary>
        public PresetDataMessage Message { get; private set; }

        public PresetDataEventArgs(PresetDataMessage message)
        {
            this.Message = message;
        }
    }
}
