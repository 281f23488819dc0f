/*
 * Names the byte-0 ids of HID reports in three groups: MessageReportType for reports the program
 * handles, MESSAGE_TYPE for a few request and response ids, and FuseMessages for commands and flag
 * bits sent to the device. Every member takes its value from a HIDConstants constant, so the enums
 * cannot drift from those constants. Each constant used must fit in a byte, or the enum will not
 * compile.
 */
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    /// <summary>Message ids (byte 0 of a report) as the amp and FUSE use them; the values are those of HIDConstants.</summary>
    public enum MessageReportType : byte
    {
        PUD_HANDSHAKE = HIDConstants.HID_RSP_HANDSHAKE,
        PUD_VERSION_RETURN = HIDConstants.HID_RSP_VERSION_REQUEST,
        PUD_REBOOT = HIDConstants.HID_CMD_REBOOT,
        /// <summary>
        /// PUD_PARM_ADJ and PUD_FX_RECIEVING share one value, so a switch cannot list both as case
        /// labels, and ToString may print either name.
        /// </summary>
        PUD_PARM_ADJ = HIDConstants.HID_CMD_FXPARAM_ADJUST,
        PUD_FX_RECIEVING = HIDConstants.HID_CMD_FXPARAM_ADJUST,
        PUD_FX_RECIEVED = HIDConstants.HID_CMD_LOAD_FX,
        PUD_PRESET_INFO = HIDConstants.HID_CMD_PRESET_INFO,
        PUD_CUSTOM_PRESET_RECEIVED_SAVED = HIDConstants.HID_CMD_PRESET_SAVE,
        PUD_TUNER_CONTROL = HIDConstants.HID_CMD_TUNER_CONTROL,
        PUD_TUNER_INFO = HIDConstants.HID_CMD_TUNER_INFO,
        PUD_CUSTOM_PRESET_REQUEST = HIDConstants.HID_CMD_QUICKACCESS,
        PUD_SYSTEM_MODE = HIDConstants.HID_CMD_SYSTEM_SET_TYPE,
        PUD_MEDIA_STATE = HIDConstants.HID_CMD_MEDIA_STATE,
        PUD_BAND_FILE = HIDConstants.HID_CMD_BAND_STRUCT,
        PUD_BAND_FILE_INFO = HIDConstants.HID_CMD_BAND_FILEPATH,
        PUD_LOAD_PRESET_RECEIVED = HIDConstants.HID_CMD_PRESET_LOAD,
        PUD_AMP_BACKUP = HIDConstants.HID_CMD_BACKUP_RESTORE,
        PUD_FUSE_DATA_START = HIDConstants.HID_CMD_FILE_START,
        PUD_FUSE_DATA_TRAFFIC = HIDConstants.HID_CMD_FILE_DATA,
        PUD_FUSE_DATA_CLEAR = HIDConstants.HID_CMD_FILE_END,
        PUD_DRIVE_STATUS = HIDConstants.HID_CMD_DRIVE_STATUS,
        PUD_PRESET_DATA = HIDConstants.HID_CMD_PRESET_DATA,
        PUD_KNOBS_CHANGED = HIDConstants.HID_CMD_KNOB_POSITION,
        /// <summary>
        /// PUD_FSR_VERSION and PUD_FSR_LOADED also share a value, so a received byte cast to this
        /// enum compares equal to both names.
        /// </summary>
        PUD_FSR_VERSION = HIDConstants.HID_CMD_FSR_VERSION,
        PUD_FSR_LOADED = HIDConstants.HID_CMD_FSR_VERSION,
        PUD_COMMUNICATIONS_STATUS = HIDConstants.HID_CMD_COMM_BLOCK,
        PUD_SYNC = HIDConstants.HID_CMD_STARTUP_QUERY
    }

    public enum MESSAGE_TYPE : byte
    {
        PRESET_INFO = HIDConstants.HID_CMD_PRESET_INFO,
        PRESET_SAVE = HIDConstants.HID_CMD_PRESET_SAVE,
        TUNER_CONTROL = HIDConstants.HID_CMD_TUNER_CONTROL,
        VERSION_REQ = HIDConstants.HID_CMD_VERSION_REQUEST,
        VERSION_RESP = HIDConstants.HID_RSP_VERSION_REQUEST
    }

    public static class FuseMessages
    {
        /// <summary>
        /// Values here can equal MessageReportType members because both enums draw on the same
        /// constants: for example, DESIRED_PRESET and PUD_PRESET_DATA both use HID_CMD_PRESET_DATA.
        /// </summary>
        public enum DeviceCommands : byte
        {
            DESIRED_PRESET = HIDConstants.HID_CMD_PRESET_DATA,
            SET_PRESET = HIDConstants.HID_CMD_PRESET_LOAD,
            DATA_TO_DEVICE = HIDConstants.HID_CMD_UPDT_DATA,
            FIRMWARE_UPGRADE_BEGIN = HIDConstants.HID_CMD_UPDT_START,
            FIRMWARE_UPGRADE_END = HIDConstants.HID_CMD_UPDT_END,
            /// <summary>Flags of a single packet that asks for an ack.</summary>
            REPLY_OK = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK
        }

        /// <summary>
        /// Flags lets these values be combined with | into one byte and tested with &amp; or
        /// HasFlag.
        /// </summary>
        [System.Flags]
        public enum MessageFlags : byte
        {
            SET_FLAG = HIDConstants.HID_FLAG_SINGLE_MESSAGE_NO_ACK,
            SHOW_SUCCESS_FLAG = HIDConstants.HID_FLAG_DOACK,
            SHOW_FAILURE_FLAG = HIDConstants.HID_FLAG_2NDRSP
        }
    }
}
