/*
 * Converts an FXModule to a load-fx packet and back. The packet holds the effect type, 16-bit id,
 * parameter count and position in bytes 2 to 6. Then come one parameter index per byte from 0x07
 * and one 16-bit value per parameter from 0x1A. The constructor walks the module's parameters and
 * fills both tables with the same parameter number, and AsFxModule hands the raw bytes to FXModule
 * to decode.
 */
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class LoadFxModuleMessage : DeviceMessage
    {
        public LoadFxModuleMessage(byte[] bytes)
            : base(bytes)
        {
        }

        public LoadFxModuleMessage(FXModule fxModule)
            : base(HIDConstants.HID_CMD_LOAD_FX)
        {
            // Sets start-of-packet but not end-of-packet.
            Flags = HIDConstants.HID_FLAG_ISCMD | HIDConstants.HID_FLAG_DOACK | HIDConstants.HID_FLAG_SOP; //acked                        
            FxType = fxModule.FxType;
            FxId = fxModule.FxId;

            //for delay module only - fx module id is zero
            if (fxModule.FxId == 0)
            {
                // This writes to the passed module itself, so the caller's object changes and no
                // parameters are sent when FxId is 0.
                fxModule.NumberOfParameters = 0;
            }

            ParameterCount = fxModule.NumberOfParameters;
            Position = fxModule.ModulePosition;

            for (var index = 0; index < fxModule.NumberOfParameters; index++)
            {
                SetParameterIndex(index, fxModule.Parameters[index].ParameterIndex);

                var value = fxModule.Parameters[index].ConvertToMillisecondIfDelay();

                SetParameterValue(index, value);
            }
        }

        public FXModule AsFxModule(PresetCapabilities capabilities)
        {
            return new FXModule(capabilities, RawBytes);
        }

        public ModuleDbType FxType
        {
            get { return (ModuleDbType) RawBytes[2]; }
            set { RawBytes[2] = (byte) value; }
        }

        public ushort FxId
        {
            get { return (ushort) (RawBytes[3] + (RawBytes[4] << 8)); }
            set
            {
                RawBytes[3] = ByteMacros.HIDBYTES_UNPACK(value, 0);
                RawBytes[4] = ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public byte ParameterCount
        {
            get { return RawBytes[5]; }
            set { RawBytes[5] = value; }
        }

        public int Position
        {
            get { return (RawBytes[6]); }
            set { RawBytes[6] = (byte) value; }
        }

        public byte GetParameterIndex(int parameterNumber)
        {
            // The index table starts at 0x07, leaving 0x1A - 0x07 = 19 byte slots before the value
            // table begins.
            return RawBytes[0x7 + parameterNumber];
        }

        public void SetParameterIndex(int parameterNumber, byte parameterIndex)
        {
            RawBytes[0x7 + parameterNumber] = parameterIndex;
        }

        public ushort GetParameterValue(int parameterNumber)
        {
            // Each value takes two bytes, low byte first: parameter 2 uses bytes 0x1E and 0x1F.
            var index = 0x1A + 2 * parameterNumber;
            return (ushort) (RawBytes[index] + (RawBytes[index + 1] << 8));
        }

        public void SetParameterValue(int parameterNumber, ushort value)
        {
            var index = 0x1A + 2 * parameterNumber;
            RawBytes[index] = ByteMacros.HIDBYTES_UNPACK(value, 0);
            RawBytes[index + 1] = ByteMacros.HIDBYTES_UNPACK(value, 1);
        }
    }
}
