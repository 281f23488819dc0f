namespace Jalvavik.Fuse.PresetLib {
    /// <summary>An enum value that specifies the timbre/tone shape, as per the
    /// hardware docs, in terms of fundamental and harmonic content.</summary>
    public enum Timbre {    /* the actual number values must be preserved */
        eNoTimbre   = 0,
        eFullBody   = 1,
        eFullStack  = 2,
        eRazor      = 3,
        eBright     = 4,
        eBassBoost  = 5,
        eScoop      = 6,
        eSuperBright= 7,

        /// <summary>
        /// Equals 8, the count, only because the values run 0 to 7 without gaps.
        /// </summary>
        NUM_OF_TIMBRES      /* must be last */
    };

    public enum ParamNames {
        /// <summary>
        /// Values run from 0 without gaps, so AMP_NUM_PARMS equals 18, the count.
        /// </summary>
        AMP_PARM_AMP_TYPE = 0,
        AMP_PARM_GAIN,
        AMP_PARM_AMP_VOLUME,
        AMP_PARM_BASS,
        AMP_PARM_MIDDLE,
        AMP_PARM_TREBLE,
        AMP_PARM_COMPRESSOR,
        AMP_PARM_TIMBRE,
        AMP_PARM_NOISE_GATE,        // mono amp and stereo amp only
        AMP_PARM_NG_SENSITIVITY,    // mono amp and stereo amp only
        AMP_PARM_NG_DEPTH,          // hot rod only
        AMP_PARM_COMP_GAIN,         // rumble and bronco only
        AMP_PARM_COMP_THRESHOLD,    // rumble and bronco only
        AMP_PARM_COMP_RATIO,        // rumble and bronco only
        AMP_PARM_COMP_ATTACK_TIME,  // rumble and bronco only
        AMP_PARM_COMP_RELEASE_TIME, // rumble and bronco only
        AMP_PARM_BOOST,             // blues junior only
        AMP_PARM_TS_POS,            // mustang I
        AMP_NUM_PARMS
    }
}

namespace Jalvavik.Fuse.PresetLib {
    /// <summary>Packet ids (byte 0) of the preset parts the amp sends: an effect module, band track struct and path.</summary>
    public enum PresetMessageFields : byte {
        /// <summary>
        /// Byte-backed, so each HID command id used here must fit in one byte.
        /// </summary>
        eFX         = GeneralUtil.HIDConstants.HID_CMD_LOAD_FX,
        eBAND       = GeneralUtil.HIDConstants.HID_CMD_BAND_STRUCT,
        eBAND_NEW   = GeneralUtil.HIDConstants.HID_CMD_BAND_FILEPATH
    }

    /// <summary>Packet ids (byte 0) of a .fuse file streamed from the amp.</summary>
    public enum FuseFileMessageFieldValues : byte {
        /// <summary>
        /// Matched against byte 0 of each streamed packet, so each id must fit in a byte.
        /// </summary>
        eFILE_START = GeneralUtil.HIDConstants.HID_CMD_FILE_START,
        eFILE_DATA  = GeneralUtil.HIDConstants.HID_CMD_FILE_DATA,
        eFILE_END   = GeneralUtil.HIDConstants.HID_CMD_FILE_END
    }
}
