/*
 * Converts between an amplifier module object and the DESIRED_PRESET message that carries it. The
 * message holds the FX id at bytes 16 and 17, a bypass bit in byte 52, the expression pedal
 * parameter index in byte 53 and one byte per parameter from byte 32. ParseAmpModule packs a
 * module into these bytes and backs both module constructors. ToAmpModule and
 * ToAmpCompressorModule go the other way: they build an FXModule from an FX database entry and
 * then fill its parameter values from the stored bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalvavik.Fuse.PresetLib;
using FXDB = Jalvavik.Fuse.PresetLib.FXDB;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class PresetAmpModuleMessage : PresetDataMessage
    {
        public PresetAmpModuleMessage(byte[] message)
            :base(message)
        {
        }

        /// <summary>
        /// Keeps the base header and sets only SET_FLAG, without the SHOW_SUCCESS_FLAG that the
        /// first module constructor adds.
        /// </summary>
        public PresetAmpModuleMessage()
        {
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG;
        }

        /// <summary>
        /// Packs a module as the current, modified amp with no control id and position 0. The
        /// header fields are written before ParseAmpModule fills in the FX id, parameter bytes,
        /// pedal index and bypass bit.
        /// </summary>
        public PresetAmpModuleMessage(FXModule ampModule)
        {
            this.RawBytes[0] = (byte)FuseMessages.DeviceCommands.DESIRED_PRESET;
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG | (byte)FuseMessages.MessageFlags.SHOW_SUCCESS_FLAG;
             this.DataType = Jalvavik.Fuse.GeneralUtil.PresetDataType.Amp;
            this.ID = ControlID.Nil;
            this.Position = 0;
            this.IsCurrent = true;
            this.IsModified = true;
            
            ParseAmpModule(ampModule);
        }

        /// <summary>
        /// Packs a module for a given control id and preset position, marked as not current but
        /// modified. It writes REPLY_OK into byte 1 and does not set Flags.
        /// </summary>
        public PresetAmpModuleMessage(FXModule ampModule, ControlID knobType, ushort presetNum)
        {
            this.RawBytes[0] = (byte)FuseMessages.DeviceCommands.DESIRED_PRESET;
            this.RawBytes[1] = (byte)FuseMessages.DeviceCommands.REPLY_OK;
            this.DataType = Jalvavik.Fuse.GeneralUtil.PresetDataType.Amp;
            this.ID = knobType;
            this.Position = presetNum;
            this.IsCurrent = false;
            this.IsModified = true;

            ParseAmpModule(ampModule);
        }

        public ushort FxId
        {
            get
            {
                // Little-endian over bytes 16 and 17, so bytes 0x64 and 0x00 give 100.
                return (ushort)(this.RawBytes[16] + (this.RawBytes[17] << 8));
            }
            set
            {
                this.RawBytes[16] = GeneralUtil.ByteMacros.HIDBYTES_UNPACK(value, 0);
                this.RawBytes[17] = GeneralUtil.ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public byte ExpressionPedalParameterIndex
        {
            get
            {
                return this.RawBytes[53];
            }
            set
            {
                this.RawBytes[53] = value;
            }
        }

        public bool BypassStatus
        {
            get
            {
                // True means the 0x40 bit of byte 52 is clear. The setter clears that bit with
                // mask 0xBF or sets it with 0x40, leaving the other bits untouched. For example,
                // byte 0x45 reads false, and setting true turns it into 0x05.
                if ((this.RawBytes[52] & 0X40) == 0)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                {
                    this.RawBytes[52] &= 0XBF;
                }
                else
                {
                    this.RawBytes[52] |= 0x40;
                }
            }
        }

        /// <summary>
        /// Builds the module from the database entry that matches both the device's FxDbId and this
        /// message's FxId. If no module entry matches, the result has only its id and type set, and
        /// no bytes are decoded.
        /// </summary>
        public FXModule ToAmpModule(DeviceCapabilities devCaps)
        {
            FxDbDocFxTypes fxDbDocFxTypes = FxDbDocFxTypes.AMPLIFIER;

            FXModule module = new FXModule(devCaps.PresetCapabilities, fxDbDocFxTypes, FxId);

            module.FxType = ModuleDbType.eHidAmpType;

            //get all the parameters
            FXDB.ModuleCategory moduleCategory = new FXDB.ModuleCategory();
            
            moduleCategory = Preset.FxDb.Product.FirstOrDefault(p => p.ID == devCaps.PresetCapabilities.FxDbId).GetModuleById(module.FxDbType);            

            FXDB.Module m = moduleCategory.Module.FirstOrDefault(m1 => m1.ID == FxId);

            if (m != null)
            {
                module.NumberOfParameters = (byte)(m.Param == null ? 0 : m.Param.Length); //number of parameters

                // Thirty-two null slots are created, and only the first NumberOfParameters are
                // filled, one per byte from byte 32.
                module.Parameters = Enumerable.Repeat((FxParameter)null, 32).ToList();

                for (byte i = 0; i < module.NumberOfParameters; i++)
                {
                    module.Parameters[i] = new FxParameter(module.Capabilities, Preset.FindFxDbDocFxType(module.FxType), module.FxId, i);
                }

                module.ExpressionPedalParameterIndex = ExpressionPedalParameterIndex;

                module.IsActivated = BypassStatus;
                module.IsModified = IsModified;

                // Only SetFxParameter can add indexes to this list, because it receives the list
                // by reference. Any later parameter whose index is already listed is not read from
                // the message.
                IList<byte> changedParams = new List<byte>();

                for (byte i = 0; i < module.NumberOfParameters; ++i)
                {
                    FxParameter fxParam = module.Parameters[i];

                    if (!changedParams.Contains(fxParam.ParameterIndex))
                    {
                        int x = i + 32;
                        
                        if(fxParam.ParameterType < ParamTypes.eFxParmTypeEnumsBegin)
                        {
                            // Non-enum values are kept as their high byte only, so byte 0x80 reads
                            // back as 32768 (0x8000). Enum-type values take the raw byte.
                            fxParam.ParameterValue = (ushort)(this.RawBytes[x] * 256);
                        }
                        else
                        {
                            fxParam.ParameterValue = this.RawBytes[x];
                        }

                        module.SetFxParameter(fxParam, fxParam.ConvertTo16BitIfDelayTime(), module.Capabilities, true, ref changedParams);
                    }
                }
            }

            return module;
        }

        /// <summary>
        /// Reads the amp's compressor as module 100 and writes 100 into this message's FxId as a
        /// side effect. Only parameters 22 to 27 are filled: 22 takes the ampSlot argument and the
        /// rest come from the message bytes.
        /// </summary>
        public FXModule ToAmpCompressorModule(DeviceCapabilities devCaps, ushort ampSlot)
        {
            FxDbDocFxTypes fxDbDocFxTypes = FxDbDocFxTypes.AMPLIFIER;
            //amp compressor hardcodedID is 100       
            this.FxId = 100;
            FXModule module = new FXModule(devCaps.PresetCapabilities, fxDbDocFxTypes, FxId);

            module.FxType = ModuleDbType.eHidAmpType;

            //get all the parameters
            FXDB.ModuleCategory moduleCategory = new FXDB.ModuleCategory();

            // The product entry is chosen by its index in Preset.FxDb.Product according to the
            // device flags. If none of these flags is set, moduleCategory stays the newly created
            // instance.
            if (devCaps.IsMustang12V1 || devCaps.IsMustang345V1)
            {
                moduleCategory = Preset.FxDb.Product[6].GetModuleById(module.FxDbType);
            }
            else if (devCaps.IsMustang12V2 || devCaps.IsMustang345V2)
            {
                moduleCategory = Preset.FxDb.Product[1].GetModuleById(module.FxDbType);
            }
            else if (devCaps.IsBronco)
            {
                moduleCategory = Preset.FxDb.Product[2].GetModuleById(module.FxDbType);
            }

            FXDB.Module m = moduleCategory.Module.FirstOrDefault(m1 => m1.ID == FxId);

            if (m != null)
            {
                module.NumberOfParameters = (byte)(m.Param == null ? 0 : m.Param.Length); //number of parameters

                module.Parameters = Enumerable.Repeat((FxParameter)null, 32).ToList();

                for (byte i = 0; i < module.NumberOfParameters; i++)
                {
                    module.Parameters[i] = new FxParameter(module.Capabilities, Preset.FindFxDbDocFxType(module.FxType), module.FxId, i);
                }

                module.ExpressionPedalParameterIndex = ExpressionPedalParameterIndex;

                module.IsActivated = BypassStatus;

                IList<byte> changedParams = new List<byte>();

                //adding offset 32, parameter data begins here
                int offset = 32;

                // Parameter 22 takes ampSlot and uses no message byte. Each later parameter that
                // is not skipped reads the next byte from 32 on, so with none skipped, parameters
                // 23 to 27 read bytes 32 to 36. A skipped parameter does not advance the offset.
                for (byte i = 22; i < 28; i++)
                {
                    FxParameter fxParam = module.Parameters[i];

                    if (!changedParams.Contains(fxParam.ParameterIndex))
                    {                        
                        if (fxParam.ParameterType < ParamTypes.eFxParmTypeEnumsBegin)
                        {
                            if (i == 22)
                            {
                                fxParam.ParameterValue = ampSlot;
                            }
                            else
                            {
                                fxParam.ParameterValue = (ushort)(this.RawBytes[offset] * 256);
                                offset++;
                            }
                        }
                        else
                        {
                            if (i == 22)
                            {
                                fxParam.ParameterValue = ampSlot;
                            }
                            else
                            {
                                fxParam.ParameterValue = this.RawBytes[offset];
                                offset++;
                            }
                        }

                        module.SetFxParameter(fxParam, fxParam.ConvertTo16BitIfDelayTime(), module.Capabilities, true, ref changedParams);
                    }
                }
            }

            return module;
        }

        /// <summary>
        /// Packs a module into the FX id, parameter bytes, pedal index and bypass bit, leaving the
        /// header fields as they are.
        /// </summary>
        public void ParseAmpModule(FXModule value)
        {
            this.FxId = value.FxId;

            // An id of 0 sets NumberOfParameters to zero on the caller's own module. No parameter
            // bytes are then written, and the module keeps that zero count afterwards.
            if (FxId == 0)
            {
                value.NumberOfParameters = 0;
            }
            //Check Fill all parameters
            for (byte i = 0; i < value.NumberOfParameters; ++i)
            {
                int x = i + 32;
                // Non-enum values keep only their high byte, so 0x80FF is stored as 0x80. Enum
                // values go through Convert.ToByte, which throws OverflowException for values
                // above 255.
                if (value.Parameters[i].ParameterType < ParamTypes.eFxParmTypeEnumsBegin)
                {
                    this.RawBytes[x] = Convert.ToByte((value.Parameters[i].ParameterValue) >> 8);
                }
                else
                {
                    this.RawBytes[x] = Convert.ToByte(value.Parameters[i].ParameterValue);
                }
            }

            this.ExpressionPedalParameterIndex = value.ExpressionPedalParameterIndex;
            this.BypassStatus = value.IsActivated;
        }
    }
}
