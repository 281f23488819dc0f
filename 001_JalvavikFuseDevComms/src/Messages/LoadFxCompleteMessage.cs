using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class LoadFxCompleteMessage : DeviceMessage
    {
        public LoadFxCompleteMessage(ModuleDbType fxType)
            : base(7) //LOAD_FX_COMPLETE
        {
            Flags = 1 | 2 | 128; //acked                        
            FxType = fxType;
        }

        public ModuleDbType FxType
        {
            get { return (ModuleDbType) RawBytes[2]; }
            set { RawBytes[2] = (byte) value; }
        }
    }
}
