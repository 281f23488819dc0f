/*
 * Models one effect parameter of a preset and converts it between the amp's command packets, the
 * effect database, XML preset files and the DataContract/protobuf form. Each constructor sets
 * ProductId first, because the Capabilities lookup, FindParam and the delay conversions all depend
 * on it. Each constructor then reads the effect id and parameter index and uses FindParam to add
 * the name, control index and type from the database. Delay-time values (full, half and third
 * delay types) are stored scaled to the 0–65535 range. ConvertTo16BitIfDelayTime and
 * ConvertToMillisecondIfDelay map between that range and milliseconds, but only for products whose
 * FxDbId equals Preset.GdecFxDbId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Jalvavik.Fuse.SoldaTor;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib.FXDB;
using ProtoBuf;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.PresetLib
{
    [DataContract]
    public class FxParameter : Observable
    {
        public const ushort CustomLowHighValue = 5;
        public const ushort CustomLowUltra12Value = 13;

        /// <summary>
        /// Set only by FixLegacyDelayTimesInput, when a delay value read from a file falls outside
        /// the legacy index range. The value is then left unchanged.
        /// </summary>
        public bool WasDirty;

        /// <summary>
        /// Builds the parameter from a raw amp packet. The payload offsets come from
        /// PresetConstants.
        /// </summary>
        public FxParameter(PresetCapabilities capabilities, byte[] fromAmpCommand)
        {
            // NOTE: notice the order the output is put into this commands payload

            ProductId = capabilities.ProductId;

            // Each 16-bit field is read as two bytes, in the order the LSB and MSB offsets are
            // listed, and then joined by HIDBYTES_PACK16.
            var fxId             = new[] { fromAmpCommand[PresetConstants.kPktPayloadEffectTypePLSB], fromAmpCommand[PresetConstants.kPktPayloadEffectTypePMSB] };
            var parameterType    = new[] { fromAmpCommand[PresetConstants.kPktPayloadParmTypeInLSB],  fromAmpCommand[PresetConstants.kPktPayloadParmTypeInMSB] };
            var parameterValue   = new[] { fromAmpCommand[PresetConstants.kPktPayloadParmValuePLSB],  fromAmpCommand[PresetConstants.kPktPayloadParmValuePMSB] };

            FxType               =  (ModuleDbType)fromAmpCommand[PresetConstants.kPktPayloadEffectType];
            FxId                 = ByteMacros.HIDBYTES_PACK16(fxId);
            ParameterIndex       =  fromAmpCommand[PresetConstants.kPktPayloadParmIndex];
            ControlIndex         =  fromAmpCommand[PresetConstants.kPktPayloadCtrlIndex];
            ParameterType        = (ParamTypes)ByteMacros.HIDBYTES_PACK16(parameterType);
            ParameterValue       = ByteMacros.HIDBYTES_PACK16(parameterValue);
            // This must follow the ParameterType assignment, because the conversion switches on
            // the type. Delay values arrive in milliseconds and are rescaled to 16 bits here.
            ParameterValue       = ConvertTo16BitIfDelayTime();

            // When the database has no matching entry, ParameterName stays null.
            var param = FindParam(Preset.FindFxDbDocFxType(FxType), FxId, ParameterIndex);
            if (param != null)
            {
                ParameterName = param.Name;
            }
        }

        /// <summary>
        /// Types below eFxParmTypeEnumsBegin are formatted as numbers by dispFxParmValue. All other
        /// types are formatted as enum labels by dispFxParmEnum.
        /// </summary>
        public static String GetValueDisplayString(ParamTypes paramType, ushort value)
        {
            Func<ParamTypes, ushort, string> getValueString = (paramType < ParamTypes.eFxParmTypeEnumsBegin)
                                ? (Func<ParamTypes, ushort, string>)DisplayStrings.dispFxParmValue
                                : DisplayStrings.dispFxParmEnum;
            return getValueString(paramType, value);
        }

        /// <summary>
        /// Used only as a constructor for deserialization.
        /// </summary>
        [Obsolete("This contructor is used for deserialization only.  Use an overloaded constructor.", true)]
        public FxParameter()
        {
        }

        /// <summary>
        /// Copies the eight serialized properties. WasDirty is not copied and starts as false.
        /// </summary>
        public FxParameter(FxParameter paramToCopyFrom)
        {
            ProductId       = paramToCopyFrom.ProductId;
            ControlIndex    = paramToCopyFrom.ControlIndex;
            ParameterType   = paramToCopyFrom.ParameterType;
            ParameterName   = paramToCopyFrom.ParameterName;
            ParameterValue  = paramToCopyFrom.ParameterValue;
            ParameterIndex  = paramToCopyFrom.ParameterIndex;
            FxId            = paramToCopyFrom.FxId;
            FxType          = paramToCopyFrom.FxType;
        }

        /// <summary>
        /// Builds the parameter from its database defaults. The param is used without a null check,
        /// so fxID and parmid must name an existing database entry.
        /// </summary>
        public FxParameter(PresetCapabilities capabilities, FxDbDocFxTypes fxtype, ushort fxID, byte parmid)
        {
            ProductId       = capabilities.ProductId;
            FxId            = fxID;

            var param       = FindParam(fxtype, fxID, parmid);
            ParameterIndex  = parmid;
            ControlIndex    = param.ControlIndex;
            ParameterType   = (ParamTypes)param.ParamType;
            ParameterName   = param.Name;
            ParameterValue  = param.Value;
            // The database value is treated as milliseconds for delay types and is rescaled to the
            // 16-bit range.
            ParameterValue  = ConvertTo16BitIfDelayTime();

            FxType = Preset.FindModuleDbType(fxtype);
        }

        /// <summary>
        /// Reads a parameter element written by AsFileOutput. The ControlIndex attribute holds
        /// ParameterIndex, and the element text is the value.
        /// </summary>
        public FxParameter(PresetCapabilities capabilities, ModuleDbType fxtype, ushort fxID, XElement fromFileInput)
        {
            ProductId      = capabilities.ProductId;
            FxId           = fxID;

            ParameterIndex = Convert.ToByte(fromFileInput.Attribute("ControlIndex").Value);
            ParameterValue = Convert.ToUInt16(fromFileInput.Value);
            FxType         = fxtype;

            var param      = FindParam(Preset.FindFxDbDocFxType(FxType), fxID, ParameterIndex);
            // Without a database match, the name, control index and type keep their defaults.
            // FixLegacyDelayTimesInput is then skipped, so the value is kept as read.
            if (param != null)
            {
                ParameterName  = param.Name;
                ControlIndex   = param.ControlIndex;
                ParameterType  = (ParamTypes)param.ParamType;
                FixLegacyDelayTimesInput();
            }
        }

        /// <summary>
        /// Need to convert/interpret the old way we were storing delay times in presets
        /// inform of case values. Now we store them as the direct value from the firmware, 
        /// in case of a change of these values going forward or new delay types in the 
        /// future.
        /// </summary>
        private void FixLegacyDelayTimesInput()
        {
            // Treats the stored value as a case index in the range [min, length) and maps it into
            // the 16-bit range. For example, with min 0, length 4 and value 1: t = (1 - 0 + 1) / 4
            // = 0.5, and the value becomes 32767.
            int min = 0, length = 0;
            switch (ParameterType)
            {
                // Types other than delay are already stored as direct values and are left
                // untouched.
                default:
                    return;
                case ParamTypes.eFxParmTypeFullDlyMsTime:
                case ParamTypes.eFxParmTypeHalfDlyMsTime:
                case ParamTypes.eFxParmTypeThirdDlyMsTime:
                    min    = FxInfoGDECParmQueryEnumMin(ParameterType);
                    length = FxInfoGDECParmQueryEnumListLength(ParameterType);
                    if (ParameterValue >= min && ParameterValue < length)
                    {
                        double t = (double)(ParameterValue - min + 1) / (length - min);
                        ParameterValue = (ushort)(t * 0xFFFF);
                        return;
                    }
                    WasDirty = true;
                    break;
            }
        }


        /// <summary>
        /// The DataMember orders 1–6 and the ProtoMember tags 7 and 8 form one numbering. Changing
        /// any of these numbers changes the serialized layout.
        /// </summary>
        [DataMember(Order = 1)]
        public ModuleDbType FxType { get; set; }

        [DataMember(Order = 2)]
        public ushort FxId { get; set; }

        [DataMember(Order = 3)]
        public byte ParameterIndex { get; set; }

        [DataMember(Order = 4)]
        public byte ControlIndex { get; set; }

        [DataMember(Order = 5)]
        public ParamTypes ParameterType { get; set; }

        [DataMember(Order = 6)]
        public String ParameterName { get; set; }

        [ProtoMember(7, IsRequired = true)]
        public ushort ParameterValue { get; set; }

        [ProtoMember(8)]
        public int ProductId { get; set; }

        // Hydrated properties
        public PresetCapabilities Capabilities
        {
            // Looked up again on every access, with no cached result.
            get { return PresetCapabilities.LookupByProductId(ProductId); }
        }

        public String Name8
        {
            get
            {
                var param = FindParam();
                // Returns an empty string when the database has no entry for this effect and
                // index.
                return param == null ? string.Empty : param.Name8;
            }
        }

        public string AsDisplayString()
        {
            // Formats as "name: value", using the type-dependent formatter.
            return string.Format("{0}: {1}", ParameterName, GetValueDisplayString(ParameterType, ParameterValue));
        }

        /// <summary>
        /// Delay values need to scale between the low and high min/max values.
        /// </summary>
        /// <returns> ushort </returns>
        public ushort ConvertToMillisecondIfDelay()
        {
            // Only products on the GDEC effects database scale delay times. All other products
            // return the stored value as is.
            if (Capabilities.FxDbId == Preset.GdecFxDbId)
            {
                int min = 0, length = 0;
                switch (ParameterType)
                {
                    default:
                        return ParameterValue;
                    case ParamTypes.eFxParmTypeFullDlyMsTime:
                    case ParamTypes.eFxParmTypeHalfDlyMsTime:
                    case ParamTypes.eFxParmTypeThirdDlyMsTime:
                        // its a delay type convert it from 16bit to 
                        //    case index value, then case to ms 
                        min      = FxInfoGDECParmQueryEnumMin(ParameterType);
                        // The conversion uses the last valid index, so the full input range maps
                        // from min to length - 1.
                        length   = FxInfoGDECParmQueryEnumListLength(ParameterType) - 1;
                        // For example, with min 20 and list length 2001: a value of 65535 gives 20
                        // + 1980 × 1.0 = 2000, and 0 gives 20. The cast to ushort truncates the
                        // fraction.
                        return (ushort)(min + ((length - min) * (ParameterValue/(double)0xFFFF)));
                }
            }
            return ParameterValue;
        }

        /// <summary>
        /// The inverse of ConvertToMillisecondIfDelay for GDEC delay types. Any other value is
        /// returned unchanged.
        /// </summary>
        public ushort ConvertTo16BitIfDelayTime()
        {
            if (Capabilities.FxDbId == Preset.GdecFxDbId)
            {
                int min = 0, length = 0;
                switch (ParameterType)
                {
                    default:
                        return ParameterValue;
                    case ParamTypes.eFxParmTypeFullDlyMsTime:
                    case ParamTypes.eFxParmTypeHalfDlyMsTime:
                    case ParamTypes.eFxParmTypeThirdDlyMsTime:
                        // its a delay type convert it from ms to 16bit
                        min = FxInfoGDECParmQueryEnumMin(ParameterType);
                        length = FxInfoGDECParmQueryEnumListLength(ParameterType) - 1;
                        // Using the same min 20 and list length 2001, a value of 2000 gives 1980 /
                        // 1980 = 1, which becomes 65535. A value of 20 gives 0. Decimal arithmetic
                        // with Decimal.Round keeps the result stable at the ends of the range.
                        decimal result = (ParameterValue - min) / (decimal)(length - min);
                        return (ushort)Decimal.Round(result * 65535M, 0);
                }
            }
            return ParameterValue;
        }

        /// <summary>
        /// Returns the number of entries for enum-like types, or the length of the delay list for
        /// delay types. Any type not listed returns -1.
        /// </summary>
        static int FxInfoGDECParmQueryEnumListLength(ParamTypes eType)
        {
            switch (eType)
            {
                case ParamTypes.eFxParmTypeOffOn:         return DisplayStrings.OnOffStrings.Count;
                case ParamTypes.eFxParmTypeLfoPhase:      return DisplayStrings.LfoPhaseStrings.Count;
                case ParamTypes.eFxParmTypeTimbre:        return DisplayStrings.TimbreStrings.Count;
                case ParamTypes.eFxParmTypeLowHigh:       return DisplayStrings.LowHighStrings.Count;
                case ParamTypes.eFxParmTypeAmpGDECII:     return DisplayStrings.AmpGDECIIStrings.Count;
                case ParamTypes.eFxParmTypeGateThresh:    return DisplayStrings.s_sGateThresh.Length;
                case ParamTypes.eFxParmTypePrePostDist:       return DisplayStrings.PrePostStrings.Count;
                case ParamTypes.eFxParmTypeFullDlyMsTime: return DisplayStrings.s_iFullDlyMsTimeLength;
                case ParamTypes.eFxParmTypeHalfDlyMsTime: return DisplayStrings.s_iHalfDlyMsTimeLength;
                case ParamTypes.eFxParmTypeThirdDlyMsTime:return DisplayStrings.s_iThirdDlyMsTimeLength;
                case ParamTypes.eFxParmTypeMultiTapMode:  return DisplayStrings.MultiTapModeStrings.Count;
                case ParamTypes.eFxParmTypeLfoShape:      return DisplayStrings.LfoShapeStrings.Count;
                default:                        return -1;
            }
        }

        /// <summary>
        /// All three delay types share the full-delay minimum. Enum types start at 0, and unlisted
        /// types return -1.
        /// </summary>
        static int FxInfoGDECParmQueryEnumMin(ParamTypes eType)
        {
            switch (eType)
            {
                case ParamTypes.eFxParmTypeFullDlyMsTime:
                case ParamTypes.eFxParmTypeHalfDlyMsTime:
                case ParamTypes.eFxParmTypeThirdDlyMsTime:
                    return DisplayStrings.s_iFullDlyMsTimeMin;

                case ParamTypes.eFxParmTypeOffOn:
                case ParamTypes.eFxParmTypeLfoPhase:
                case ParamTypes.eFxParmTypeTimbre:
                case ParamTypes.eFxParmTypeLowHigh:
                case ParamTypes.eFxParmTypeAmpGDECII:   
                case ParamTypes.eFxParmTypeGateThresh:
                case ParamTypes.eFxParmTypePrePostDist:
                case ParamTypes.eFxParmTypeMultiTapMode:
                case ParamTypes.eFxParmTypeLfoShape:
                    return 0;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Find the dBase param for this preset param, to get more info about it.
        /// </summary>
        /// <returns></returns>
        public FXDB.Param FindParam()
        {
               // Uses this parameter's own type, effect id and index. Returns null when the
               // database has no match.
               return FindParam(Preset.FindFxDbDocFxType(FxType), FxId, ParameterIndex);
        }

        /// <summary>
        /// Find the dBase param for this param, to get more info about it.
        /// </summary>
        /// <returns></returns>
        public FXDB.Param FindParam(FxDbDocFxTypes fxtype, ushort fxID, byte parmid)
        {
            // The product entry comes from the effects database of this parameter's product.
            var product = Preset.FxDb.GetProductById(Capabilities.FxDbId);

            IEnumerable<FXDB.Module> module_list = null;
            // Each effect category chooses its own module list within the product.
            switch (fxtype)
            {
                case FxDbDocFxTypes.AMPLIFIER:   module_list = product.Amplifier.Module;   break;
                case FxDbDocFxTypes.DISTORTION:  module_list = product.Distortion.Module;  break;
                case FxDbDocFxTypes.MODULATION:  module_list = product.Modulation.Module;  break;
                case FxDbDocFxTypes.DELAY:       module_list = product.Delay.Module;       break;
                case FxDbDocFxTypes.REVERB:      module_list = product.Reverb.Module;      break;
            }
            // Takes the first module whose ID equals fxID. Within that module, it takes the first
            // param whose ParamIndex equals parmid. When either is missing, the result is null.
            var module = module_list.FirstOrDefault(m => m.ID == fxID);
            var param  = module == null || module.Param == null
                ? null : module.Param.FirstOrDefault(p => p.ParamIndex == parmid);

            return param;
        }

        /// <summary>
        /// Writes ParameterIndex under the ControlIndex attribute. The value is converted from
        /// 16-bit back to milliseconds for GDEC delay types. The constructor that takes an XElement
        /// reads this element back.
        /// </summary>
        public XElement AsFileOutput()
        {
            // <Param ControlIndex="1">6000</Param>
            return new XElement("Param",
                new XAttribute("ControlIndex", Convert.ToString(ParameterIndex)),
                Convert.ToString(ConvertToMillisecondIfDelay()));
        }
    }
}
