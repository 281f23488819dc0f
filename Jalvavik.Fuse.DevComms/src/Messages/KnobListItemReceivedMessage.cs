using System.Collections.Generic;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class KnobListItemReceivedMessage : DeviceMessage
    {
        #region c'tor

        public KnobListItemReceivedMessage(byte[] deviceMsg)
            : base(deviceMsg)
        {
            // Both start non-null so the Add methods can append or assign without checks.
            fxModules = new List<FXModule>();
            expModule = new ExpressionPedalModule();
            // The name is parsed by reusing PresetDataMessage on the same bytes.
            var tmpMessage = new PresetDataMessage(deviceMsg);
            Name = tmpMessage.Name;
            // Byte 3 holds the knob position.
            PositionIndex = (KnobPosition)(RawBytes[3]);
            byte[] arr = new byte[2];
            arr[0] = RawBytes[4]; arr[1] = RawBytes[5];
            // Bytes 4 and 5 are packed into a 16-bit value, but the cast keeps only its low 8
            // bits.
            KnobIndex = (byte)(ByteMacros.HIDBYTES_PACK16(arr));
        }

        #endregion
        #region Properties

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public KnobPosition PositionIndex { get; set; }

        public byte KnobIndex { get; set; }

        public byte USBGain { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the UI knob index depending on the knob position
        /// </summary>
        /// <param name="devCaps">Device capabilities</param>
        /// <param name="pos">Knob position</param>
        /// <returns>Returns the UI knob index</returns>
        public byte GetUIKnobIndex(DeviceCapabilities devCaps, KnobPosition pos)
        {
            // Stays 0 for any other position, so the method then always returns 0.
            byte knobPosKnobMapping=0;

            //Get the knob position mapping depending on Knob position
            if(pos == KnobPosition.KStart)
            {
                knobPosKnobMapping = (byte)(devCaps.PresetCountKnob1);
            }
            else if (pos == KnobPosition.KAction)
            {
                knobPosKnobMapping = (byte)(devCaps.PresetCountKnob2);
            }

            //Notification KnobIndex is a zero based index and as a roll-over.
            //0-First Preset... n-1 Last Preset... n-First Preset
            //KnobIndex is this case represents Start Effect knob 0 to n-1
            //Thus KnobListItemReceived is incremented and if it exceeds mapping count, 
            //it must reset to zero.
            byte knobIndex = this.KnobIndex;
            // Byte arithmetic is unchecked here, so 255 wraps to 0. With a preset count of 10,
            // index 9 gives 10 and index 10 gives 0.
            knobIndex++;
            if (knobIndex > knobPosKnobMapping)
            {
                knobIndex = 0;
            }

            return knobIndex;
        }

        /// <summary>
        /// Adds FX module in the list of FX modules
        /// </summary>
        /// <param name="deviceMessage">Device data containing the FX module</param>
        /// <param name="preCaps">Global preset capabilities</param>
        public void AddFxModule(byte[] deviceMessage, PresetCapabilities preCaps)
        {
            var fxModuleMessage = new PresetDataFxModuleMessage(deviceMessage);
            // Modules are appended in call order; duplicates are not detected.
            FxModules.Add(fxModuleMessage.ToFxModule(preCaps));
        }

        public void AddAmpCompressorModule(byte[] deviceMessage, DeviceCapabilities devCaps)
        {
            var ampModuleMessage = new PresetAmpModuleMessage(deviceMessage);
            // The compressor module takes a one-based knob index, so 0 becomes 1.
            FxModules.Add(ampModuleMessage.ToAmpCompressorModule(devCaps, (ushort)(KnobIndex + 1)));
        }
        public void AddAmpModule(byte[] deviceMessage, DeviceCapabilities devCaps)
        {
            var ampModuleMessage = new PresetAmpModuleMessage(deviceMessage);
            FxModules.Add(ampModuleMessage.ToAmpModule(devCaps));
        }
        /// <summary>
        /// Sets the Expression Pedal module
        /// </summary>
        /// <param name="deviceMessage">Device data containing the parameters for the 
        /// Expression Pedal</param>
        public void AddExpPedalModule(byte[] deviceMessage)
        {
            var expPedalMessage = new PresetDataExpressionPedal(deviceMessage);
            // Replaces any earlier pedal module, so the last call wins.
            ExpModule = expPedalMessage.ExpressionModule;
        }

        /// <summary>
        /// Sets the USB Gain
        /// </summary>
        /// <param name="deviceMessage">Device data containing the parameters for the 
        /// USB Gain</param>
        public void AddUSBGain(byte[] deviceMessage)
        {
            var pdUsbGainMessage = new PresetDataUsbGainMessage(deviceMessage);
            USBGain = pdUsbGainMessage.UsbGain;
        }
        
        #endregion

        private List<FXModule> fxModules;

        public List<FXModule> FxModules
        {
            get { return fxModules; }
            set { fxModules = value; }
        }

        private ExpressionPedalModule expModule;

        public ExpressionPedalModule ExpModule
        {
            get { return expModule; }
            set { expModule = value; }
        }
    }
}
