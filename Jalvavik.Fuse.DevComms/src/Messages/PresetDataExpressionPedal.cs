/*
 * Maps an expression pedal module to and from the ExpPedal preset data message. Each setting
 * occupies one byte between bytes 16 and 28. The ExpressionModule property copies all of them in
 * one step except VolumeHeel and VolumeToe, so those two do not round-trip through a module.
 */
using System;

using Jalvavik.Fuse.PresetLib;

using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class PresetDataExpressionPedal : PresetDataMessage
    {
        public PresetDataExpressionPedal()
            :base()
        {
            // The ExpPedal data type and both the set and success flags are applied on top of the
            // base header.
            this.DataType = PresetDataType.ExpPedal;
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG | (byte)FuseMessages.MessageFlags.SHOW_SUCCESS_FLAG;
        }

        public PresetDataExpressionPedal(byte[] bytes) : base(bytes)
        {
        }

        public PresetDataExpressionPedal(ExpressionPedalModule expressionModule)
            : this()
        {
            this.ExpressionModule = expressionModule;
        }

        /// <summary>
        /// The setter writes each module field through the single-byte properties below, so their
        /// truncation rules apply here too.
        /// </summary>
        public ExpressionPedalModule ExpressionModule
        {
            get
            {
                // Returns a new object built from the bytes on each call. Edits to the returned
                // module change nothing until it is assigned back.
                return new ExpressionPedalModule()
                {
                    BypassEffectWhenVolumeMode = this.VolumeSwitchBehavior,
                    VolumeModeBehavior = this.VolumeAssignment,
                    HeelSetting = this.GenericHeel,
                    ToeSetting = this.GenericToe,
                    PedalMode = this.GenericPedalMode,
                    ExpressionModeBehavior = this.GenericAssignmentType,
                    PedalIndex = this.PedalIndex,
                    VolumeSwitchRevert = this.VolumeSwitchRevert,
                    DefaultPedalState = this.DefaultPedalState,
                    PedalOverrideState = this.PedalOverrideState,
                    GenericIndex = this.GenericIndex,
                };
            }
            set
            {
                this.VolumeSwitchBehavior = value.BypassEffectWhenVolumeMode;
                this.VolumeAssignment = value.VolumeModeBehavior;
                this.GenericHeel = value.HeelSetting;
                this.GenericToe = value.ToeSetting;
                this.GenericPedalMode = value.PedalMode;
                this.GenericAssignmentType = value.ExpressionModeBehavior;
                this.PedalIndex = value.PedalIndex;
                this.VolumeSwitchRevert = value.VolumeSwitchRevert;
                this.DefaultPedalState = value.DefaultPedalState;
                this.PedalOverrideState = value.PedalOverrideState;
                this.GenericIndex = value.GenericIndex;
            }
        }

        public ExpressionPedalVolumeModeBehavior VolumeAssignment
        {
            get
            {
                // The getter casts any byte back to the enum, including values that have no named
                // member.
                return (ExpressionPedalVolumeModeBehavior)RawBytes[16];
            }
            set
            {
                RawBytes[16] = (byte)value;
            }
        }

        public ushort VolumeHeel
        {
            get
            {
                // Only the high byte is stored: setting 0x7F40 keeps 0x7F in byte 17 and reads
                // back as 0x7F00. VolumeToe, GenericHeel and GenericToe work the same way.
                return (ushort)(this.RawBytes[17] * 256);
            }
            set
            {
                this.RawBytes[17] = (byte)(value >> 8);
            }
        }

        public ushort VolumeToe
        {
            get
            {
                return (ushort)(this.RawBytes[18] * 256);
            }
            set
            {
                this.RawBytes[18] = (byte)(value >> 8);
            }
        }

        public bool VolumeSwitchBehavior
        {
            get
            {
                // Any nonzero byte reads as true, and the setter writes 1 or 0.
                return Convert.ToBoolean(this.RawBytes[19]);
            }
            set
            {
                this.RawBytes[19] = Convert.ToByte(value);
            }
        }

        public ExpressionPedalExpressionModeBehavior GenericAssignmentType
        {
            get
            {
                return (ExpressionPedalExpressionModeBehavior)RawBytes[20];
            }
            set
            {
                RawBytes[20] = (byte)value;
            }
        }

        public ushort GenericHeel
        {
            get
            {
                return (ushort)(this.RawBytes[22] * 256);
            }
            set
            {
                this.RawBytes[22] = (byte)(value >> 8);
            }
        }

        public ushort GenericToe
        {
            get
            {
                return (ushort)(this.RawBytes[23] * 256);
            }
            set
            {
                this.RawBytes[23] = (byte)(value >> 8);
            }
        }

        public ExpressionPedalMode GenericPedalMode
        {
            get
            {
                return (ExpressionPedalMode)RawBytes[24];
            }
            set
            {
                RawBytes[24] = (byte)value;
            }
        }

        public ushort PedalIndex
        {
            get
            {
                // Although typed as ushort, the value is cast to a single byte, so 300 is stored
                // as 44. GenericIndex behaves the same way.
                return this.RawBytes[25];
            }
            set
            {
                this.RawBytes[25] = (byte)value;
            }
        }

        public ExpVolumeSwitchRevertParameter VolumeSwitchRevert
        {
            get
            {
                return (ExpVolumeSwitchRevertParameter)RawBytes[26];
            }
            set
            {
                RawBytes[26] = (byte)value;
            }
        }

        public DefaultPedalStates DefaultPedalState
        {
            get
            {
                return (DefaultPedalStates)RawBytes[27];
            }
            set
            {
                RawBytes[27] = (byte)value;
            }
        }

        public PedalOverrideStates PedalOverrideState
        {
            get
            {
                return (PedalOverrideStates)RawBytes[28];
            }
            set
            {
                RawBytes[28] = (byte)value;
            }
        }
        
        public ushort GenericIndex
        {
            get
            {
                // Sits at byte 21, between GenericAssignmentType and GenericHeel in the layout,
                // although it is declared last.
                return this.RawBytes[21];
            }
            set
            {
                this.RawBytes[21] = (byte)value;
            }
        }
    }
}
