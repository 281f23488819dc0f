namespace Jalvavik.Fuse.GeneralUtil
{
    /// <summary>
    ///     Byte positions in the band track file path packet (see HIDConstants.HID_CMD_BAND_FILEPATH).
    /// </summary>
    public static class CommandConstants
    {
        /// <summary>
        /// Command id sits at byte 0, location at byte 2, band info from byte 5.
        /// </summary>
        public const int CMD = 0;
        public const int LOCATION = 2;
        public const int BANDINFO_FIRSTPACKET = 5;
        public const int MAX_SECTION1_DATA_LENGTH = HIDConstants.HID_MAX_PACKET_SIZE;
    }

    public enum Commands : byte
    {
        /// <summary>
        /// Byte-backed, so this HID command id must fit one byte.
        /// </summary>
        eCMD_SETBANDINFO = HIDConstants.HID_CMD_BAND_STRUCT
    }

    /// <summary>
    ///     Byte positions in the effect parameter packet (see HIDConstants.HID_CMD_FXPARAM_ADJUST).
    /// </summary>
    public static class PresetConstants
    {
        /// <summary>
        /// 16-bit fields take two adjacent bytes: 3-4, 7-8 and 9-10.
        /// </summary>
        public const int kPktPayloadEffectType = 2;
        public const int kPktPayloadEffectTypePLSB = 3;
        public const int kPktPayloadEffectTypePMSB = 4;
        public const int kPktPayloadParmIndex = 5;
        public const int kPktPayloadCtrlIndex = 6;
        public const int kPktPayloadParmTypeInLSB = 7;
        public const int kPktPayloadParmTypeInMSB = 8;
        public const int kPktPayloadParmValuePLSB = 9;
        public const int kPktPayloadParmValuePMSB = 10;
    }
}
