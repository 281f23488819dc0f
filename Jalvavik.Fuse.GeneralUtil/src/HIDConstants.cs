namespace Jalvavik.Fuse.GeneralUtil
{
    /// <summary>
    ///     Constants for the HID communications protocol.  This file is designed to be a direct translation from the
    ///     equivalent
    ///     C include file. Please update this file from the C include file as needed, and do not create new constants outside
    ///     this
    ///     direct translation without reason.
    /// </summary>
    public class HIDConstants
    {
        // HID Command values
        public const byte HID_CMD_DEVICE_DETECT = 0x00;
        public const byte HID_CMD_REBOOT = 0x01;
        public const byte HID_CMD_UPDT_START = 0x02;
        public const byte HID_CMD_UPDT_DATA = 0x03;
        public const byte HID_CMD_UPDT_END = 0x04;
        public const byte HID_CMD_FXPARAM_ADJUST = 0x05;
        public const byte HID_CMD_LOAD_FX = 0x06;
        public const byte HID_CMD_LOAD_FX_COMPLETE = 0x07;
        public const byte HID_CMD_PRESET_INFO = 0x08;
        public const byte HID_CMD_PRESET_SAVE = 0x09;
        public const byte HID_CMD_TUNER_CONTROL = 0x0A;
        public const byte HID_CMD_TUNER_INFO = 0x0B;
        public const byte HID_CMD_TAPRATE = 0x0C;
        public const byte HID_CMD_QUICKACCESS = 0x0D;
        public const byte HID_CMD_SYSTEM_SET_TYPE = 0x0E;
        public const byte HID_CMD_MEDIA_STATE = 0x0F;
        public const byte HID_CMD_MEDIA_CONTROL = 0x10;
        public const byte HID_CMD_BAND_STRUCT = 0x11;
        public const byte HID_CMD_BAND_FILEPATH = 0x12;
        public const byte HID_CMD_PRESET_LOAD = 0x13;
        public const byte HID_CMD_BACKUP_RESTORE = 0x14;
        public const byte HID_CMD_FILE_START = 0x15;
        public const byte HID_CMD_FILE_DATA = 0x16;
        public const byte HID_CMD_FILE_END = 0x17;
        public const byte HID_CMD_DRIVE_STATUS = 0x18;
        public const byte HID_CMD_FX_KILL = 0x19;
        public const byte HID_CMD_VERSION_REQUEST = 0x1A;
        public const byte HID_CMD_FX_POSITION = 0x1B;
        public const byte HID_CMD_PRESET_DATA = 0x1C;
        public const byte HID_CMD_KNOB_POSITION = 0x1D;
        public const byte HID_CMD_FSR_VERSION = 0x1E;
        public const byte HID_CMD_CHANGE_DEVICE_MODE = 0x1F;
        public const byte HID_CMD_BYPASS_MODE = 0x20;
        /// <summary>
        /// No command is defined for 0x21.
        /// </summary>
        public const byte HID_CMD_FACTORY_RESTORE = 0x22;
        public const byte HID_CMD_COMM_BLOCK = 0xFE;
        public const byte HID_CMD_STARTUP_QUERY = 0xFF;
        public const byte HID_CMD_ACK_FAILURE = 0xEE;

        // HID Response codes
        public const byte HID_RSP_HANDSHAKE = 0x00;
        /// <summary>
        /// Response codes reuse the values 0x00 and 0x01 of the commands, so a byte is read as a
        /// command or a response only by which set applies.
        /// </summary>
        public const byte HID_RSP_VERSION_REQUEST = 0x01;

        // HID Transaction Flags
        //      3bits for report ID
        //      5bit flags
        //      8-bit checksum following report.
        public const byte HID_FLAG_ISCMD = 0x01;
        public const byte HID_FLAG_DOACK = 0x02;
        public const byte HID_FLAG_2NDRSP = 0x04;
        public const byte HID_FLAG_TBD1 = 0x08;
        public const byte HID_FLAG_TBD2 = 0x10;
        public const byte HID_FLAG_TBD3 = 0x20;

        public const byte HID_FLAG_SOP = 0x40; //  Start of packet
        public const byte HID_FLAG_EOP = 0x80; //  End of packet

        // MACROS to process incoming HID packets
        public const byte HID_FLAG_SINGLE_MESSAGE_WITH_ACK = HID_FLAG_EOP | HID_FLAG_SOP | HID_FLAG_DOACK | HID_FLAG_ISCMD;
        /// <summary>
        /// The masks combine to 0x80 | 0x40 | 0x02 | 0x01 = 0xC3 with ack, and 0xC1 without.
        /// </summary>
        public const byte HID_FLAG_SINGLE_MESSAGE_NO_ACK = HID_FLAG_EOP | HID_FLAG_SOP | HID_FLAG_ISCMD;

        // Constants for the HID Communication
        public const byte HID_COMM_VERSION_INFO_LEN = 0x02;
        public const byte HID_COMM_BUILDDATE_LEN = 0x10;
        public const byte HID_COMM_PRODNAME_LEN = 0x20;

        public const byte HID_MAX_MODULE_PARAMS = 19;
        /// <summary>
        /// Every HID packet is at most 0x40, that is 64 bytes.
        /// </summary>
        public const byte HID_MAX_PACKET_SIZE = 0x40;

        public const byte HID_POS_PRESET_INFO_CURRENT_PRESET = 0x24;
        public const byte HID_POS_PRESET_INFO_NAME_ONLY = 0x25;

        public const byte HID_PRESET_DATA_AMP_MAX_PARMS = 32;
        public const byte HID_PRESET_DATA_AMP_RSVD_LEN = 14;
        public const byte HID_PRESET_DATA_HEADER_RSVD_LEN = 8;
        /// <summary>
        /// A 16-byte header plus at most 48 data bytes gives 64, the size of one packet.
        /// </summary>
        public const byte PRESET_DATA_CMD_HEADER_LEN = 16;
        public const byte PRESET_DATA_CMD_MAX_DATA_LEN = 48;

        /// <summary>
        /// At 48 bytes, a preset name is as long as the data part of one preset data packet.
        /// </summary>
        public const byte HID_PRESET_DATA_NAME_LEN = 48;

        public const byte HID_PRESET_DATA_FX_RSVD_LEN = 9;
        public const byte HID_PRESET_DATA_FX_MAX_PARMS = 32;
        public const byte NUM_HID_QA_PRESETS = 16;
    }
}
