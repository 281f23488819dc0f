/*
 * Builds the DataFxLoop preset message for the current preset with no control id, marked as
 * modified, and carries the loop's bypass state in byte 16.
 */
using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class PresetDataFxLoopMessage : PresetDataMessage
    {
        public PresetDataFxLoopMessage(byte[] bytes)
            :base(bytes)
        {
        }

        public PresetDataFxLoopMessage()
            :base()
        {
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG | (byte)FuseMessages.MessageFlags.SHOW_SUCCESS_FLAG;
            this.DataType = Jalvavik.Fuse.GeneralUtil.PresetDataType.DataFxLoop;
            this.ID = Jalvavik.Fuse.GeneralUtil.ControlID.Nil;
            this.IsCurrent = true;
            this.IsModified = true;
        }

        public bool BypassStatus
        {
            get
            {
                // Any nonzero byte reads as true, and the setter writes 1 for true and 0 for
                // false.
                return Convert.ToBoolean(this.RawBytes[16]);             
            }
            set
            {
                this.RawBytes[16] = Convert.ToByte(value);
            }
        }
    }
}
