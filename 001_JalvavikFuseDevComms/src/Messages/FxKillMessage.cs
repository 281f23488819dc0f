using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FxKillMessage : DeviceMessage
    {
        public FxKillMessage() : base(25)
        {
            Flags = 1 | 2 | 64 | 128; // acked                        
        }

        public ModuleDbType FxType
        {
            get { return (ModuleDbType) RawBytes[2]; }
            set { RawBytes[2] = (byte) value; }
        }

        public bool IsActive
        {
            get { return RawBytes[3] == 0; }
            set { RawBytes[3] = (byte) (value ? 0 : 1); }
        }

        public int Position
        {
            get { return RawBytes[4]; }
            set { RawBytes[4] = (byte) value; }
        }
    }
}
