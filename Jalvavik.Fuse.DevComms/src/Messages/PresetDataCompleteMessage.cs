/*
 * Builds a preset data message whose data type is Complete by writing REPLY_OK, the Complete type
 * and a control id straight into bytes 1 to 3 of the DESIRED_PRESET header.
 */
using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class PresetDataCompleteMessage : PresetDataMessage
    {
        public PresetDataCompleteMessage(byte[] bytes)
            :base(bytes)
        {
        }

        public PresetDataCompleteMessage()
            :base()
        {
            // Bytes 2 and 3 are the same slots that DataType and ID read in PresetDataMessage.
            // This overload stores ControlID.Nil there.
            this.RawBytes[1] = (byte)FuseMessages.DeviceCommands.REPLY_OK;
            this.RawBytes[2] = Convert.ToByte(Jalvavik.Fuse.GeneralUtil.PresetDataType.Complete);
            this.RawBytes[3] = Convert.ToByte(GeneralUtil.ControlID.Nil);
        }

        public PresetDataCompleteMessage(GeneralUtil.ControlID knobType)
            : base()
        {
            this.RawBytes[1] = (byte)FuseMessages.DeviceCommands.REPLY_OK;
            this.RawBytes[2] = Convert.ToByte(Jalvavik.Fuse.GeneralUtil.PresetDataType.Complete);
            this.RawBytes[3] = Convert.ToByte(knobType);
        }
    }
}
