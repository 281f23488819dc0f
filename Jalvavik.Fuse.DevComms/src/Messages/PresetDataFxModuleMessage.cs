/*
 * Converts between an effect module object and its DESIRED_PRESET preset message. ParseFxModule,
 * used by both module constructors, picks the data type from the module type. It then writes the
 * FX id, position, pedal and tap indexes, bypass fields and one byte per parameter from byte 32.
 * ToFxModule reverses this by choosing the module type from the data type, loading the database
 * entry for the id and decoding the parameter bytes into values. Both directions invert
 * BypassStatus against IsActivated, so a nonzero bypass byte means an inactive module.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalvavik.Fuse.PresetLib;
using FXDB = Jalvavik.Fuse.PresetLib.FXDB;
using NLog;

using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class PresetDataFxModuleMessage : PresetDataMessage
    {

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public PresetDataFxModuleMessage(byte[] bytes)
            :base(bytes)
        {
        }

        /// <summary>
        /// Packs a module as the current, modified entry with no control id and position 0, with
        /// byte 1 set to REPLY_OK.
        /// </summary>
        public PresetDataFxModuleMessage(FXModule fxModule)
        {
            this.RawBytes[0] = (byte)FuseMessages.DeviceCommands.DESIRED_PRESET;
            this.RawBytes[1] = (byte)FuseMessages.DeviceCommands.REPLY_OK;
            this.ID = ControlID.Nil;
            this.Position = 0;
            this.IsCurrent = true;
            this.IsModified = true;

            ParseFxModule(fxModule);
        }

        public PresetDataFxModuleMessage(FXModule fxModule, ControlID knobType, ushort presetNum)
        {
            this.RawBytes[0] = (byte)FuseMessages.DeviceCommands.DESIRED_PRESET;
            this.RawBytes[1] = (byte)FuseMessages.DeviceCommands.REPLY_OK;

            this.ID = knobType;
            this.Position = presetNum;
            this.IsCurrent = false;
            this.IsModified = true;

            ParseFxModule(fxModule);
        }       

        public FXModule ToFxModule(Jalvavik.Fuse.GeneralUtil.PresetCapabilities presetCaps)
        {
            // Starts from LoadDefaults, so any DataType not handled in the switch keeps the
            // default FxType.
            FXModule module = new FXModule(presetCaps);

            module.LoadDefaults();

            switch (this.DataType)
            {
                case PresetDataType.Stomp:
                    module.FxType = ModuleDbType.eHidStompType;
                    break;
                case PresetDataType.Mod:
                    module.FxType = ModuleDbType.eHidModType;
                    break;
                case PresetDataType.Delay:
                    module.FxType = ModuleDbType.eHidDlyType;
                    break;
                case PresetDataType.Reverb:
                    module.FxType = ModuleDbType.eHidRvbType;
                    break;
                case PresetDataType.ExpPedal:
                    module.FxType = ModuleDbType.eHidStompType; //FX0 slot is same as Mod1 (used for volume control)
                    break;
            }
                    
            module.FxId = this.FxId;
            module.FxDbType = Preset.FindFxDbDocFxType(module.FxType);

            // When the device does not allow post-amp distortion, position 4 becomes 5. The change
            // is written back into byte 18 of this message, not only into the module.
            if(!presetCaps.AllowsPostAmpDistortion && this.FxPos == 4) //Only in case of Mustang throughput DRIVE
            {
                this.FxPos = this.FxPos + 1; //no need to store FxPos in Disk
            }
            module.ModulePosition = this.FxPos;
            
            // Convert.ToByte accepts these ushort fields, since each one is read from a single
            // byte.
            module.ExpressionPedalParameterIndex = Convert.ToByte(this.ExpressionPedalIndex);
            module.TapParameterIndex = Convert.ToByte(this.TapIndex);
            module.BypassMode = Convert.ToByte(this.BypassMode);
            module.IsActivated = !(this.BypassStatus);
            module.IsModified = this.IsModified;
            
            // First throws InvalidOperationException when no product has the caps' FxDbId. A
            // missing module id only leaves m null, and the module is then returned with its
            // defaults and no parameter bytes decoded.
            FXDB.Module m = Preset.FxDb.Product.First(p => p.ID == presetCaps.FxDbId).GetModuleById(module.FxDbType).Module.FirstOrDefault(m1 => m1.ID == module.FxId);

            FXDB.Param[] p = null;

            if (m != null)
            {
                p = m.Param;

                module.NumberOfParameters = (byte)(p == null ? 0 : p.Length); //number of parameters

                module.Parameters = Enumerable.Repeat((FxParameter)null, 32).ToList();

                for (byte i = 0; i < module.NumberOfParameters; i++)
                {
                    // A parameter that fails to construct is logged at debug level, and its slot
                    // stays null.
                    try
                    {
                            module.Parameters[i] = new FxParameter(module.Capabilities, Preset.FindFxDbDocFxType(module.FxType), module.FxId, i);
                    }
                    catch (Exception ex)
                    {
                        logger.DebugException("Hit the exception.", ex);
                    }
                }

                // Only SetFxParameter can add to this list, because it receives the list by
                // reference. Parameters whose index is listed are not decoded again from the
                // bytes.
                IList<byte> changedParams = new List<byte>();

                for (byte i = 0; i < module.NumberOfParameters; ++i)
                {
                    FxParameter fxParam = module.Parameters[i];

                    if (!changedParams.Contains(fxParam.ParameterIndex))
                    {
                        int x = i + 32;

                        // Non-enum parameters hold only a high byte, so byte 0x40 becomes 16384
                        // (0x4000). Enum parameters take the byte as it is.
                        if (fxParam.ParameterType < ParamTypes.eFxParmTypeEnumsBegin)
                        {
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
        /// Writes a module's fields into this message. The caller's module is also changed when its
        /// FxId is 0, because its parameter count is set to zero.
        /// </summary>
        public void ParseFxModule(FXModule value)
        {
            #region AssignDataType
                // Module types outside these four leave DataType as it was.
                switch (value.FxType)
                {
                    case ModuleDbType.eHidStompType:
                        this.DataType = PresetDataType.Stomp;
                        break;
                    case ModuleDbType.eHidModType:
                        this.DataType = PresetDataType.Mod;
                        break;
                    case ModuleDbType.eHidDlyType:
                        this.DataType = PresetDataType.Delay;
                        break;
                    case ModuleDbType.eHidRvbType:
                        this.DataType = PresetDataType.Reverb;
                        break;
                }
            #endregion

            this.FxId = value.FxId;
            // These Convert.ToByte setters throw OverflowException if a position or index is above
            // 255.
            this.FxPos = value.ModulePosition;
            this.ExpressionPedalIndex = value.ExpressionPedalParameterIndex;
            this.TapIndex = value.TapParameterIndex;
            this.BypassMode = value.BypassMode;
            this.BypassStatus = !(value.IsActivated);

            if (value.FxId == 0)
            {
                value.NumberOfParameters = 0;
            }
            //Check Fill all parameters
            for (int i = 0; i < value.NumberOfParameters; ++i)
            {
                // The (byte) cast truncates, so an enum value of 0x0105 is stored as 0x05.
                // Non-enum values keep their high byte, so 0x80FF becomes 0x80.
                if (value.Parameters[i].ParameterType < ParamTypes.eFxParmTypeEnumsBegin)
                {
                    this.RawBytes[i + 32] = (byte)(value.Parameters[i].ParameterValue >> 8);
                }
                else
                {
                    this.RawBytes[i + 32] = (byte)(value.Parameters[i].ParameterValue);
                }
            }
        }

        /// <summary>
        /// Uses the same little-endian layout at bytes 16 and 17 as the amp message's FxId.
        /// </summary>
        public ushort FxId
        {
            get
            {
                return (ushort)(this.RawBytes[16] + (this.RawBytes[17] << 8));
            }
            set
            {
                this.RawBytes[16] = GeneralUtil.ByteMacros.HIDBYTES_UNPACK(value, 0);
                this.RawBytes[17] = GeneralUtil.ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        /// <summary>
        /// Declared as int but stored in one byte at offset 18. ToFxModule may rewrite it from 4 to
        /// 5.
        /// </summary>
        public int FxPos
        {
            get
            {
                return this.RawBytes[18];
            }
            set
            {
                this.RawBytes[18] = Convert.ToByte(value);
            }
        }        

        public ushort ExpressionPedalIndex
        {
            get
            {
                return this.RawBytes[19];
            }
            set
            {
                this.RawBytes[19] = Convert.ToByte(value);
            }
        }

        public ushort TapIndex
        {
            get
            {
                return this.RawBytes[20];
            }
            set
            {
                this.RawBytes[20] = Convert.ToByte(value);
            }
        }

        public ushort BypassMode
        {
            get
            {
                return this.RawBytes[21];
            }
            set
            {
                this.RawBytes[21] = Convert.ToByte(value);
            }
        }

        public bool BypassStatus
        {
            get
            {
                return Convert.ToBoolean(this.RawBytes[22]);
            }
            set
            {
                this.RawBytes[22] = Convert.ToByte(value);
            }
        }
        
    }
}
