/*
 * Turns raw effect-parameter values into the short text shown for them, and answers range
 * questions about those parameters. Continuous parameters arrive as 16-bit pot positions (0 to
 * MAX_INPUT_VALUE) and are scaled into an integer in hundredths, sometimes first through a
 * polynomial taper or a piecewise-linear table. int2string4 or int2string4ext then lays that
 * integer out as a four-character field, and a unit is appended. Enumerated parameters are looked
 * up by index in lazily built enum-to-text dictionaries, which are flattened to arrays in
 * enum-value order. Most formatters write into the shared static s_sDefaultString before returning
 * it, and the query methods report list lengths, minima and maxima per parameter type, using -1 or
 * 0 for types they don't cover.
 */
using System;
using System.Collections.Generic;

namespace Jalvavik.Fuse.SoldaTor;

/// <summary>
/// Every member is static, so the class is used without an instance; its only state is the lazily
/// built, cached tables and one shared scratch string.
/// </summary>
public class DisplayStrings
{
    /// <summary>
    /// Dispatches a continuous parameter to the formatter for its type. Each branch scales iValue
    /// on its own terms, so a new continuous type needs both a case here and its own formatter.
    /// </summary>
    public static string dispFxParmValue(GeneralUtil.ParamTypes eType, ushort iValue)
    {
        switch (eType)
        {
            case GeneralUtil.ParamTypes.eFxParmTypePercent:
                return dispFxParmValPercent(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypePercent5050:
                return dispFxParmValPercent5050(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypePercentPos100100:
                return dispFxParmValPercentPos100100(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxFull:
                return dispFxParmValDelayTimeMinMaxFull(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxHalf:
                return dispFxParmValDelayTimeMinMaxHalf(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxThird:
                return dispFxParmValDelayTimeMinMaxThird(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxFullT30:
                return dispFxParmValDelayTimeMinMaxFullT30(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxHalfT30:
                return dispFxParmValDelayTimeMinMaxHalfT30(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxThirdT30:
                return dispFxParmValDelayTimeMinMaxThirdT30(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimePwExt:
                return dispFxParmValDelayTimePwExt(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeCmpRatio:
                return dispFxParmValCmpRatio(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeFreq0810LFO:
                return dispFxParmValFreq0810LFO(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeFreq0810LFOLinear:
                return dispFxParmValFreq0810LFOLinear(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeRateTremolo:
                return dispFxParmRateTremolo(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeRateVibratone:
                return dispFxParmRateVibratone(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeValBlend:
                return dispFxParmValBlend(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypePitch2Down2Up:
                return dispFxParmTypePitch2Down2Up(iValue);
            // Any type not listed, including the enumerated ones, falls through to the generic 1.0
            // to 10.0 scale, so an enum type passed here still yields a number rather than a
            // label.
            default:
                return dispFxParmValPot110(iValue);
        }
    }

    /// <summary>
    /// Maps a delay time in whole milliseconds back to a pot position, the reverse of the three
    /// untapered MinMax delay formatters. eType arrives as a raw uint and is cast to the enum, so
    /// any number is accepted.
    /// </summary>
    public static ushort invFxParmValue(uint eType, ushort iValue)
    {
        switch ((GeneralUtil.ParamTypes)eType)
        {
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxFull:
                return invFxParmValDelayTimeMinMaxFull(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxHalf:
                return invFxParmValDelayTimeMinMaxHalf(iValue);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxThird:
                return invFxParmValDelayTimeMinMaxThird(iValue);
            // Types with no inverse, the tapered T30 delays among them, map to pot position 0.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Lowest delay time in whole milliseconds for the MinMax delay types. The Full, Half and Third
    /// variants, tapered or not, all share the same 30 ms floor, and every other type reports 0.
    /// </summary>
    public static uint fxInfoParmQueryValueMin(uint eType)
    {
        switch ((GeneralUtil.ParamTypes)eType)
        {
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxFull:
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxFullT30:
                return (uint)FXPARM_DLYMINMAX_FULL_MIN;
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxHalf:
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxHalfT30:
                return (uint)FXPARM_DLYMINMAX_FULL_MIN;
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxThird:
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxThirdT30:
                return (uint)FXPARM_DLYMINMAX_FULL_MIN;
            default:
                return 0u;
        }
    }

    /// <summary>
    /// Highest delay time in whole milliseconds: 1110 for Full, 1110 / 2 = 555 for Half and 1110 /
    /// 3 = 370 for Third, with the tapered and untapered variants sharing each limit. These match
    /// the clamps in the inverse functions, and every other type reports 0.
    /// </summary>
    public static uint fxInfoParmQueryValueMax(uint eType)
    {
        switch ((GeneralUtil.ParamTypes)eType)
        {
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxFull:
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxFullT30:
                return (uint)FXPARM_DLYMINMAX_FULL_MAX;
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxHalf:
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxHalfT30:
                return (uint)(FXPARM_DLYMINMAX_FULL_MAX / 2);
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxThird:
            case GeneralUtil.ParamTypes.eFxParmTypeDelayTimeMinMaxThirdT30:
                return (uint)(FXPARM_DLYMINMAX_FULL_MAX / 3);
            default:
                return 0u;
        }
    }

    /// <summary>
    /// Turns an enumerated parameter's index into its label. Most list types flatten their
    /// dictionary into a new array on every call and hand it to dispEnumCommon, which returns
    /// "Custom" for an index past the end. The gate, integer and delay-time types format a number
    /// instead, and an unknown type returns "None".
    /// </summary>
    public static string dispFxParmEnum(GeneralUtil.ParamTypes eType, ushort iIndex)
    {
        switch (eType)
        {
            case GeneralUtil.ParamTypes.eFxParmTypeSag:
                return dispEnumCommon(iIndex, ToNameArray(SagStrings), SagStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeOffOn:
                return dispEnumCommon(iIndex, ToNameArray(OnOffStrings), OnOffStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeLfoPhase:
                return dispEnumCommon(iIndex, ToNameArray(LfoPhaseStrings), LfoPhaseStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeTimbre:
                return dispEnumCommon(iIndex, ToNameArray(TimbreStrings), TimbreStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeLowHigh:
                return dispEnumCommon(iIndex, ToNameArray(LowHighStrings), LowHighStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeLowUltra12:
                return dispEnumCommon(iIndex, ToNameArray(LowUltra12Strings), LowUltra12Strings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeFilterType:
                return dispEnumCommon(iIndex, ToNameArray(FilterTypeStrings), FilterTypeStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeWahMode:
                return dispEnumCommon(iIndex, ToNameArray(WahModeStrings), WahModeStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeLowMax:
                return dispEnumCommon(iIndex, ToNameArray(LowMaxStrings), LowMaxStrings.Count);
            // The no-off variant shares the LowMax keys but drops entry 0, so its index 0 shows
            // "Low" and index 3 shows "Max". The list is therefore one shorter than the table,
            // matching fxInfoParmQueryEnumListLength.
            case GeneralUtil.ParamTypes.eFxParmTypeLowMaxNoOff:
            {
                string[] names = new string[LowMaxNoOffStrings.Count - 1];
                // Copies the entries for enum values 1 to Count-1, shifting each down one slot;
                // the LowMax values 1 to 4 must be keys, or the lookup throws.
                for (int index = 1; index < LowMaxNoOffStrings.Count; index++)
                {
                    names[index - 1] = LowMaxNoOffStrings[(LowMax)index];
                }
                return dispEnumCommon(iIndex, names, names.Length);
            }
            case GeneralUtil.ParamTypes.eFxParmTypeAmpGDECII:
                return dispEnumCommon(iIndex, ToNameArray(AmpGDECIIStrings), AmpGDECIIStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeGateThresh:
                return dispFxParmEnumGateThresh(iIndex);
            case GeneralUtil.ParamTypes.eFxParmTypePrePostDist:
                return dispEnumCommon(iIndex, ToNameArray(PrePostStrings), PrePostStrings.Count);
            // The delay-time list types pass the index straight to the continuous delay
            // formatters, which treat it as a position on the 0 to 65535 pot scale.
            case GeneralUtil.ParamTypes.eFxParmTypeFullDlyMsTime:
                return dispFxParmValDelayTimeMinMaxFull(iIndex);
            case GeneralUtil.ParamTypes.eFxParmTypeHalfDlyMsTime:
                return dispFxParmValDelayTimeMinMaxHalf(iIndex);
            case GeneralUtil.ParamTypes.eFxParmTypeThirdDlyMsTime:
                return dispFxParmValDelayTimeMinMaxThird(iIndex);
            case GeneralUtil.ParamTypes.eFxParmTypeMultiTapMode:
                return dispEnumCommon(iIndex, ToNameArray(MultiTapModeStrings), MultiTapModeStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeLfoShape:
                return dispEnumCommon(iIndex, ToNameArray(LfoShapeStrings), LfoShapeStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeInteger4:
                return dispFxParmEnumInteger4(iIndex);
            case GeneralUtil.ParamTypes.eFxParmTypeCabSim:
                return dispEnumCommon(iIndex, ToNameArray(CabSimStrings), CabSimStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeMicSim:
                return dispEnumCommon(iIndex, ToNameArray(MicSimStrings), MicSimStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeCabSimBronco:
                return dispEnumCommon(iIndex, ToNameArray(CabSimBroncoStrings), CabSimBroncoStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeDiatonicPitchShift:
                return dispEnumCommon(iIndex, ToNameArray(DiatonicPitchShiftStrings), DiatonicPitchShiftStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeKey:
                return dispEnumCommon(iIndex, ToNameArray(KeyStrings), KeyStrings.Count);
            case GeneralUtil.ParamTypes.eFxParmTypeDiatonicPitchShiftScale:
                return dispEnumCommon(iIndex, ToNameArray(DpsScaleStrings), DpsScaleStrings.Count);
            default:
                return sNone;
        }
    }

    /// <summary>
    /// Flattens an enum-keyed table into an array where slot i holds the text stored under enum
    /// value i. The order therefore follows the enum's numeric values, not the order the entries
    /// were added. Every value from 0 to Count-1 must be a key, or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    private static string[] ToNameArray<T>(Dictionary<T, string> strings)
    {
        string[] names = new string[strings.Count];
        for (int index = 0; index < strings.Count; index++)
        {
            // Enum.ToObject builds the enum member from the integer so that it can serve as a
            // dictionary key of type T.
            names[index] = strings[(T)Enum.ToObject(typeof(T), index)];
        }
        return names;
    }

    /// <summary>
    /// Number of selectable entries for a list-type parameter, kept in step with the cases of
    /// dispFxParmEnum. Table-backed types report their dictionary's Count, the numeric list types
    /// report fixed sizes, and -1 marks a type that isn't a list; eType is a raw uint cast to the
    /// enum.
    /// </summary>
    public static int fxInfoParmQueryEnumListLength(uint eType)
    {
        switch ((GeneralUtil.ParamTypes)eType)
        {
            case GeneralUtil.ParamTypes.eFxParmTypeSag:
                return SagStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeOffOn:
                return OnOffStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeLfoPhase:
                return LfoPhaseStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeTimbre:
                return TimbreStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeLowHigh:
                return LowHighStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeLowUltra12:
                return LowUltra12Strings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeFilterType:
                return FilterTypeStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeWahMode:
                return WahModeStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeLowMax:
                return LowMaxStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeLowMaxNoOff:
                // This is one less than the table, because dispFxParmEnum leaves out the Off entry
                // for this type.
                return LowMaxNoOffStrings.Count - 1;
            case GeneralUtil.ParamTypes.eFxParmTypeAmpGDECII:
                return AmpGDECIIStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeGateThresh:
                // The length of the template string, 5, doubles as the number of threshold steps,
                // and dispFxParmEnumGateThresh clamps its index to the same bound.
                return s_sGateThresh.Length;
            case GeneralUtil.ParamTypes.eFxParmTypePrePostDist:
                return PrePostStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeFullDlyMsTime:
                // These are fixed counts held in public fields, not derived from any table or from
                // the delay limits.
                return s_iFullDlyMsTimeLength;
            case GeneralUtil.ParamTypes.eFxParmTypeHalfDlyMsTime:
                return s_iHalfDlyMsTimeLength;
            case GeneralUtil.ParamTypes.eFxParmTypeThirdDlyMsTime:
                return s_iThirdDlyMsTimeLength;
            case GeneralUtil.ParamTypes.eFxParmTypeMultiTapMode:
                return MultiTapModeStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeLfoShape:
                return LfoShapeStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeCabSim:
                return CabSimStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeMicSim:
                return MicSimStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeCabSimBronco:
                return CabSimBroncoStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeInteger4:
                // Reports MAX_PARM_INT4, the same bound that dispFxParmEnumInteger4 clamps to.
                return MAX_PARM_INT4;
            case GeneralUtil.ParamTypes.eFxParmTypeDiatonicPitchShift:
                return DiatonicPitchShiftStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeKey:
                return KeyStrings.Count;
            case GeneralUtil.ParamTypes.eFxParmTypeDiatonicPitchShiftScale:
                return DpsScaleStrings.Count;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Lowest index for a list-type parameter. The three delay-time list types start at
    /// s_iFullDlyMsTimeMin (30) and every other list type starts at 0. A result of -1 means the
    /// type isn't a list, matching fxInfoParmQueryEnumListLength.
    /// </summary>
    public static int fxInfoParmQueryEnumMin(uint eType)
    {
        switch ((GeneralUtil.ParamTypes)eType)
        {
            case GeneralUtil.ParamTypes.eFxParmTypeFullDlyMsTime:
            case GeneralUtil.ParamTypes.eFxParmTypeHalfDlyMsTime:
            case GeneralUtil.ParamTypes.eFxParmTypeThirdDlyMsTime:
                return s_iFullDlyMsTimeMin;
            case GeneralUtil.ParamTypes.eFxParmTypeOffOn:
            case GeneralUtil.ParamTypes.eFxParmTypeLfoPhase:
            case GeneralUtil.ParamTypes.eFxParmTypeTimbre:
            case GeneralUtil.ParamTypes.eFxParmTypeLowHigh:
            case GeneralUtil.ParamTypes.eFxParmTypeAmpGDECII:
            case GeneralUtil.ParamTypes.eFxParmTypeGateThresh:
            case GeneralUtil.ParamTypes.eFxParmTypePrePostDist:
            case GeneralUtil.ParamTypes.eFxParmTypeMultiTapMode:
            case GeneralUtil.ParamTypes.eFxParmTypeLfoShape:
            case GeneralUtil.ParamTypes.eFxParmTypeInteger4:
            case GeneralUtil.ParamTypes.eFxParmTypeCabSim:
            case GeneralUtil.ParamTypes.eFxParmTypeSag:
            case GeneralUtil.ParamTypes.eFxParmTypeLowMax:
            case GeneralUtil.ParamTypes.eFxParmTypeMicSim:
            case GeneralUtil.ParamTypes.eFxParmTypeLowMaxNoOff:
            case GeneralUtil.ParamTypes.eFxParmTypeCabSimBronco:
            case GeneralUtil.ParamTypes.eFxParmTypeLowUltra12:
            case GeneralUtil.ParamTypes.eFxParmTypeFilterType:
            case GeneralUtil.ParamTypes.eFxParmTypeWahMode:
            case GeneralUtil.ParamTypes.eFxParmTypeDiatonicPitchShift:
            case GeneralUtil.ParamTypes.eFxParmTypeKey:
            case GeneralUtil.ParamTypes.eFxParmTypeDiatonicPitchShiftScale:
                return 0;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Every table property follows the same pattern. The backing field starts null, the first read
    /// builds and caches the dictionary, and every later read returns that same instance, so a
    /// caller that edits the returned dictionary changes it for all later lookups. Add throws if a
    /// key is repeated while the table is built.
    /// </summary>
    public static Dictionary<OnOff, string> OnOffStrings
    {
        get
        {
            if (onOffStrings == null)
            {
                onOffStrings = new Dictionary<OnOff, string>();
                onOffStrings.Add(OnOff.eOff, sOff);
                onOffStrings.Add(OnOff.eOn, sOn);
            }
            return onOffStrings;
        }
    }

    /// <summary>
    /// Holds twenty-two entries, listed with the negative intervals first and eNone in the middle.
    /// Because ToNameArray orders by enum value, the index a caller passes follows the enum's
    /// numbering, not this listing.
    /// </summary>
    public static Dictionary<DiatonicPitchShift, string> DiatonicPitchShiftStrings
    {
        get
        {
            if (diatonicPitchShiftStrings == null)
            {
                diatonicPitchShiftStrings = new Dictionary<DiatonicPitchShift, string>();
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eOctMinus, "-Oct");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eSevenMinus, "-7th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eSixMinus, "-6th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eFiveMinus, "-5th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eFourMinus, "-4th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eThreeMinus, "-3rd");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eTwoMinus, "-2nd");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eNone, "+None");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eTwoPlus, "+2nd");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eThreePlus, "+3rd");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eFourPlus, "+4th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eFivePlus, "+5th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eSixPlus, "+6th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eSevenPlus, "+7th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eOctPlus, "+Oct");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eNinePlus, "+9th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eTenPlus, "+10th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eElevenPlus, "+11th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eTwelvePlus, "+12th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eThirteenPlus, "+13th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eFourteenPlus, "+14th");
                diatonicPitchShiftStrings.Add(DiatonicPitchShift.eOctPlus2, "+Oct2");
            }
            return diatonicPitchShiftStrings;
        }
    }

    /// <summary>
    /// Holds twelve note names; through ToNameArray, index i shows the name stored under Key value
    /// i.
    /// </summary>
    public static Dictionary<Key, string> KeyStrings
    {
        get
        {
            if (keyStrings == null)
            {
                keyStrings = new Dictionary<Key, string>();
                keyStrings.Add(Key.eC, "C");
                keyStrings.Add(Key.eCSharp, "C#");
                keyStrings.Add(Key.eD, "D");
                keyStrings.Add(Key.eDSharp, "D#");
                keyStrings.Add(Key.eE, "E");
                keyStrings.Add(Key.eF, "F");
                keyStrings.Add(Key.eFSharp, "F#");
                keyStrings.Add(Key.eG, "G");
                keyStrings.Add(Key.eGSharp, "G#");
                keyStrings.Add(Key.eA, "A");
                keyStrings.Add(Key.eASharp, "A#");
                keyStrings.Add(Key.eB, "B");
            }
            return keyStrings;
        }
    }

    /// <summary>
    /// Holds nine scale names, looked up by enum value in the same way as the other tables.
    /// </summary>
    public static Dictionary<DiatonicPitchShiftScale, string> DpsScaleStrings
    {
        get
        {
            if (dpsScaleStrings == null)
            {
                dpsScaleStrings = new Dictionary<DiatonicPitchShiftScale, string>();
                dpsScaleStrings.Add(DiatonicPitchShiftScale.eMajor, "MAJOR");
                dpsScaleStrings.Add(DiatonicPitchShiftScale.eDorian, "DORIAN");
                dpsScaleStrings.Add(DiatonicPitchShiftScale.ePhryg, "PHRYG");
                dpsScaleStrings.Add(DiatonicPitchShiftScale.eLydian, "LYDIAN");
                dpsScaleStrings.Add(DiatonicPitchShiftScale.eMixo, "MIXO");
                dpsScaleStrings.Add(DiatonicPitchShiftScale.eMinor, "MINOR");
                dpsScaleStrings.Add(DiatonicPitchShiftScale.eLocr, "LOCR");
                dpsScaleStrings.Add(DiatonicPitchShiftScale.eHarm, "HARM");
                dpsScaleStrings.Add(DiatonicPitchShiftScale.eMelo, "MELO");
            }
            return dpsScaleStrings;
        }
    }

    /// <summary>
    /// Holds three phase labels, built from the shared string fields further down.
    /// </summary>
    public static Dictionary<LFOPhase, string> LfoPhaseStrings
    {
        get
        {
            if (lfoPhaseStrings == null)
            {
                lfoPhaseStrings = new Dictionary<LFOPhase, string>();
                lfoPhaseStrings.Add(LFOPhase.eUnison, sUnison);
                lfoPhaseStrings.Add(LFOPhase.eQuadrature, sQuadrature);
                lfoPhaseStrings.Add(LFOPhase.eContrary, sContrary);
            }
            return lfoPhaseStrings;
        }
    }

    /// <summary>
    /// Holds eight entries, and eNone shows the same "None" text that dispFxParmEnum returns for
    /// unknown types.
    /// </summary>
    public static Dictionary<Timbre, string> TimbreStrings
    {
        get
        {
            if (timbreStrings == null)
            {
                timbreStrings = new Dictionary<Timbre, string>();
                timbreStrings.Add(Timbre.eNone, sNone);
                timbreStrings.Add(Timbre.eFull_Body, sFull_Body);
                timbreStrings.Add(Timbre.eFull_Stack, sFull_Stack);
                timbreStrings.Add(Timbre.eRazors_Edge, sRazors_Edge);
                timbreStrings.Add(Timbre.eBright_Light, sBright_Light);
                timbreStrings.Add(Timbre.eBass_Boost, sBass_Boost);
                timbreStrings.Add(Timbre.eNew_Metal, sNew_Metal);
                timbreStrings.Add(Timbre.eSuper_Bright, sSuper_Bright);
            }
            return timbreStrings;
        }
    }

    /// <summary>
    /// Holds three sag labels; the keys must be the values 0 to 2 for ToNameArray to find them.
    /// </summary>
    public static Dictionary<Sag, string> SagStrings
    {
        get
        {
            if (sagStrings == null)
            {
                sagStrings = new Dictionary<Sag, string>();
                sagStrings.Add(Sag.eFXPARM_SAG_LESS, sLess);
                sagStrings.Add(Sag.eFXPARM_SAG_MATCH, sMatch);
                sagStrings.Add(Sag.eFXPARM_SAG_MORE, sMore);
            }
            return sagStrings;
        }
    }

    /// <summary>
    /// Holds thirteen cabinet labels, each at most five characters, with the first sharing the
    /// "Off" text.
    /// </summary>
    public static Dictionary<CabSim, string> CabSimStrings
    {
        get
        {
            if (cabSimStrings == null)
            {
                cabSimStrings = new Dictionary<CabSim, string>();
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_NONE, sOff);
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_57DELUXE, "57DLX");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_59BASSMAN, "BSSMN");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_65DELUXE, "65DLX");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_65PRINCETON, "65PRN");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_57CHAMP, "CHAMP");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_JCM800, "4x12M");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_AC30BLUE, "2x12C");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_4X12EVH, "4x12G");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_65TWIN, "65TWN");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_4X12RECT, "4x12V");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_2X12SUPERSONIC, "SS212");
                cabSimStrings.Add(CabSim.eFXPARM_CABSIM_1X12SUPERSONIC, "SS112");
            }
            return cabSimStrings;
        }
    }

    /// <summary>
    /// Holds fourteen entries. The numbers in the member names do not follow the insertion order,
    /// and ToNameArray orders by each member's numeric value, so the label shown for an index
    /// depends on those values and not on where the entry sits here.
    /// </summary>
    public static Dictionary<CabSimBronco, string> CabSimBroncoStrings
    {
        get
        {
            if (cabSimBroncoStrings == null)
            {
                cabSimBroncoStrings = new Dictionary<CabSimBronco, string>();
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_0_NONE, "No Cabsim");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_1_1X10_0, "1x10 modern");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_2_2X10_0, "2x10 modern");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_3_4X10_0, "4x10 modern");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_4_4X10_1, "4x10 Hi-Fi");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_13_4X10_2, "4x10 vintage");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_5_8X10_0, "8x10 modern");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_6_8X10_1, "8x10 vintage");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_7_1X12_0, "1x12 modern");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_9_4X12_0, "4x12 modern");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_10_1X15_0, "1x15 vintage");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_11_1X15_1, "1x15 modern");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_8_2X15_0, "2x15 vintage");
                cabSimBroncoStrings.Add(CabSimBronco.eFXPARM_CABSIM_BRONCO_12_1X18_0, "1x18 vintage");
            }
            return cabSimBroncoStrings;
        }
    }

    /// <summary>
    /// Holds eight entries, and the first one shares the "Off" text.
    /// </summary>
    public static Dictionary<MicSim, string> MicSimStrings
    {
        get
        {
            if (micSimStrings == null)
            {
                micSimStrings = new Dictionary<MicSim, string>();
                micSimStrings.Add(MicSim.eFXPARM_MICSIM_NONE, sOff);
                micSimStrings.Add(MicSim.eFXPARM_MICSIM_SM57, "SM57");
                micSimStrings.Add(MicSim.eFXPARM_MICSIM_E609, "E609");
                micSimStrings.Add(MicSim.eFXPARM_MICSIM_R121, "R121");
                micSimStrings.Add(MicSim.eFXPARM_MICSIM_U87, "U87");
                micSimStrings.Add(MicSim.eFXPARM_MICSIM_C414, "C414");
                micSimStrings.Add(MicSim.eFXPARM_MICSIM_SM7, "SM7");
                micSimStrings.Add(MicSim.eFXPARM_MICSIM_421, "421");
            }
            return micSimStrings;
        }
    }

    /// <summary>
    /// Holds five levels from Off to Super.
    /// </summary>
    public static Dictionary<LowHigh, string> LowHighStrings
    {
        get
        {
            if (lowHighStrings == null)
            {
                lowHighStrings = new Dictionary<LowHigh, string>();
                lowHighStrings.Add(LowHigh.eOff, sOff);
                lowHighStrings.Add(LowHigh.eLow, sLow);
                lowHighStrings.Add(LowHigh.eMid, sMid);
                lowHighStrings.Add(LowHigh.eHigh, sHigh);
                lowHighStrings.Add(LowHigh.eSuper, sSuper);
            }
            return lowHighStrings;
        }
    }

    /// <summary>
    /// Holds thirteen entries: Off, then three steps each of Low, Mid, High and Ultra.
    /// </summary>
    public static Dictionary<LowUltra12, string> LowUltra12Strings
    {
        get
        {
            if (lowUltra12Strings == null)
            {
                lowUltra12Strings = new Dictionary<LowUltra12, string>();
                lowUltra12Strings.Add(LowUltra12.eOff, sOff);
                lowUltra12Strings.Add(LowUltra12.eLow1, "Low 1");
                lowUltra12Strings.Add(LowUltra12.eLow2, "Low 2");
                lowUltra12Strings.Add(LowUltra12.eLow3, "Low 3");
                lowUltra12Strings.Add(LowUltra12.eMid1, "Mid 1");
                lowUltra12Strings.Add(LowUltra12.eMid2, "Mid 2");
                lowUltra12Strings.Add(LowUltra12.eMid3, "Mid 3");
                lowUltra12Strings.Add(LowUltra12.eHigh1, "High 1");
                lowUltra12Strings.Add(LowUltra12.eHigh2, "High 2");
                lowUltra12Strings.Add(LowUltra12.eHigh3, "High 3");
                lowUltra12Strings.Add(LowUltra12.eUltra1, "Ultra 1");
                lowUltra12Strings.Add(LowUltra12.eUltra2, "Ultra 2");
                lowUltra12Strings.Add(LowUltra12.eUltra3, "Ultra 3");
            }
            return lowUltra12Strings;
        }
    }

    /// <summary>
    /// Holds three filter labels, keyed by FilterType.
    /// </summary>
    public static Dictionary<FilterType, string> FilterTypeStrings
    {
        get
        {
            if (filterTypeStrings == null)
            {
                filterTypeStrings = new Dictionary<FilterType, string>();
                filterTypeStrings.Add(FilterType.eLPF, sLPF);
                filterTypeStrings.Add(FilterType.eBPF, sBPF);
                filterTypeStrings.Add(FilterType.eHPF, sHPF);
            }
            return filterTypeStrings;
        }
    }

    /// <summary>
    /// Holds four labels, each at most six characters.
    /// </summary>
    public static Dictionary<WahMode, string> WahModeStrings
    {
        get
        {
            if (wahModeStrings == null)
            {
                wahModeStrings = new Dictionary<WahMode, string>();
                wahModeStrings.Add(WahMode.eLowUp, "Low Up");
                wahModeStrings.Add(WahMode.eLowDn, "Low Dn");
                wahModeStrings.Add(WahMode.eHiUp, "Hi Up");
                wahModeStrings.Add(WahMode.eHiDn, "Hi Dn");
            }
            return wahModeStrings;
        }
    }

    /// <summary>
    /// Holds five levels from Off to Max. LowMaxNoOffStrings holds the same five entries, and only
    /// its callers leave Off out.
    /// </summary>
    public static Dictionary<LowMax, string> LowMaxStrings
    {
        get
        {
            if (lowMaxStrings == null)
            {
                lowMaxStrings = new Dictionary<LowMax, string>();
                lowMaxStrings.Add(LowMax.eOff, sOff);
                lowMaxStrings.Add(LowMax.eLow, sLow);
                lowMaxStrings.Add(LowMax.eMid, sMid);
                lowMaxStrings.Add(LowMax.eHigh, sHigh);
                lowMaxStrings.Add(LowMax.eMax, sMax);
            }
            return lowMaxStrings;
        }
    }

    /// <summary>
    /// Holds the same five entries as LowMaxStrings, Off included, in a separately cached instance.
    /// dispFxParmEnum and fxInfoParmQueryEnumListLength skip or discount the first entry to present
    /// the list without Off.
    /// </summary>
    public static Dictionary<LowMax, string> LowMaxNoOffStrings
    {
        get
        {
            if (lowMaxNoOffStrings == null)
            {
                lowMaxNoOffStrings = new Dictionary<LowMax, string>
                {
                    { LowMax.eOff, sOff },
                    { LowMax.eLow, sLow },
                    { LowMax.eMid, sMid },
                    { LowMax.eHigh, sHigh },
                    { LowMax.eMax, sMax }
                };
            }
            return lowMaxNoOffStrings;
        }
    }

    /// <summary>
    /// Holds four tap-pattern labels, each exactly five characters.
    /// </summary>
    public static Dictionary<MultiTapMode, string> MultiTapModeStrings
    {
        get
        {
            if (multiTapModeStrings == null)
            {
                multiTapModeStrings = new Dictionary<MultiTapMode, string>();
                multiTapModeStrings.Add(MultiTapMode.eMode_1, sMode_1);
                multiTapModeStrings.Add(MultiTapMode.eMode_2, sMode_2);
                multiTapModeStrings.Add(MultiTapMode.eMode_3, sMode_3);
                multiTapModeStrings.Add(MultiTapMode.eMode_4, sMode_4);
            }
            return multiTapModeStrings;
        }
    }

    /// <summary>
    /// Holds two waveform labels.
    /// </summary>
    public static Dictionary<LFOShape, string> LfoShapeStrings
    {
        get
        {
            if (lfoShapeStrings == null)
            {
                lfoShapeStrings = new Dictionary<LFOShape, string>();
                lfoShapeStrings.Add(LFOShape.eSine, sSine);
                lfoShapeStrings.Add(LFOShape.eTriangle, sTriangle);
            }
            return lfoShapeStrings;
        }
    }

    /// <summary>
    /// Holds twenty-two amp labels built from the string fields further down.
    /// </summary>
    public static Dictionary<AmpGDECII, string> AmpGDECIIStrings
    {
        get
        {
            if (ampGDECIIStrings == null)
            {
                ampGDECIIStrings = new Dictionary<AmpGDECII, string>();
                ampGDECIIStrings.Add(AmpGDECII.eTweed_Clean, sTweed_Clean);
                ampGDECIIStrings.Add(AmpGDECII.eTweed_Drive, sTweed_Drive);
                ampGDECIIStrings.Add(AmpGDECII.eTweed_Dirt, sTweed_Dirt);
                ampGDECIIStrings.Add(AmpGDECII.eBlackfaceCln, sBlackfaceCln);
                ampGDECIIStrings.Add(AmpGDECII.eBlackfaceDrv, sBlackfaceDrv);
                ampGDECIIStrings.Add(AmpGDECII.eBlackfaceDst, sBlackfaceDst);
                ampGDECIIStrings.Add(AmpGDECII.eJazzmaster, sJazzmaster);
                ampGDECIIStrings.Add(AmpGDECII.eGarage_Rock, sGarage_Rock);
                ampGDECIIStrings.Add(AmpGDECII.eGarage_Punk, sGarage_Punk);
                ampGDECIIStrings.Add(AmpGDECII.eVery_Distorted, sVery_Distorted);
                ampGDECIIStrings.Add(AmpGDECII.eBrit_Jangle, sBrit_Jangle);
                ampGDECIIStrings.Add(AmpGDECII.eBrit_Blues, sBrit_Blues);
                ampGDECIIStrings.Add(AmpGDECII.eBritish_Steel, sBritish_Steel);
                ampGDECIIStrings.Add(AmpGDECII.eModernCrunch, sModernCrunch);
                ampGDECIIStrings.Add(AmpGDECII.eModern_Metal, sModern_Metal);
                ampGDECIIStrings.Add(AmpGDECII.eModern_Shred, sModern_Shred);
                ampGDECIIStrings.Add(AmpGDECII.eHotRod_Grit, sHotRod_Grit);
                ampGDECIIStrings.Add(AmpGDECII.eHotRod_Lead, sHotRod_Lead);
                ampGDECIIStrings.Add(AmpGDECII.eAcou_Dred_M, sAcou_Dred_M);
                ampGDECIIStrings.Add(AmpGDECII.eAcou_Jumbo, sAcou_Jumbo);
                ampGDECIIStrings.Add(AmpGDECII.eAcou_Dred_R, sAcou_Dred_R);
                ampGDECIIStrings.Add(AmpGDECII.eAcou_Parlor, sAcou_Parlor);
            }
            return ampGDECIIStrings;
        }
    }

    /// <summary>
    /// Holds two labels; as with every table here, which one index 0 shows depends on the PrePost
    /// values.
    /// </summary>
    public static Dictionary<PrePost, string> PrePostStrings
    {
        get
        {
            if (prePostStrings == null)
            {
                prePostStrings = new Dictionary<PrePost, string>();
                prePostStrings.Add(PrePost.ePre_Dist, sPre_Dist);
                prePostStrings.Add(PrePost.ePost_Dist, sPost_Dist);
            }
            return prePostStrings;
        }
    }

    /// <summary>
    /// Polynomial taper coefficients, one taperStruct per taper type, built on the first read. Each
    /// entry holds the Q31 coefficients frA to frE for powers 0 to 4, plus a power-of-two scale
    /// iScale2 that taperPoly applies. Only slots 0 to 4 are filled here, and frA is zero in all of
    /// them.
    /// </summary>
    private static taperStruct[] Tapers
    {
        get
        {
            if (tapers == null)
            {
                tapers = new taperStruct[(int)taperTypes.NUM_TAPER_TYPES];
                // Slot 0 is the identity taper: frB of 0.5 with iScale2 of 1 gives back the input
                // position, as traced in taperPoly.
                tapers[0].frA = FLOAT2FRAC32(0d);
                tapers[0].frB = FLOAT2FRAC32(0.5);
                tapers[0].frC = FLOAT2FRAC32(0d);
                tapers[0].frD = FLOAT2FRAC32(0d);
                tapers[0].frE = FLOAT2FRAC32(0d);
                tapers[0].iScale2 = 1;
                tapers[1].frA = FLOAT2FRAC32(0d);
                tapers[1].frB = FLOAT2FRAC32(0.052361836041108);
                tapers[1].frC = FLOAT2FRAC32(0.007857094097992);
                tapers[1].frD = FLOAT2FRAC32(-0.125298274480869);
                tapers[1].frE = FLOAT2FRAC32(0.552228442358755);
                tapers[1].iScale2 = 1;
                tapers[2].frA = FLOAT2FRAC32(0d);
                tapers[2].frB = FLOAT2FRAC32(0.376238389306565);
                tapers[2].frC = FLOAT2FRAC32(0.314679329557684);
                tapers[2].frD = FLOAT2FRAC32(0.163357053431184);
                tapers[2].frE = FLOAT2FRAC32(0.144536296551053);
                tapers[2].iScale2 = 0;
                tapers[3].frA = FLOAT2FRAC32(0d);
                tapers[3].frB = FLOAT2FRAC32(0.5274756929474474);
                tapers[3].frC = FLOAT2FRAC32(-0.9442711112037613);
                tapers[3].frD = FLOAT2FRAC32(0.8131104146646062);
                tapers[3].frE = FLOAT2FRAC32(-0.27133708046949373);
                // taperPoly multiplies these coefficients by 2^3, so the stored values are an
                // eighth of the effective ones and stay inside the -1 to 1 range that FLOAT2FRAC32
                // can hold.
                tapers[3].iScale2 = 3;
                tapers[4].frA = FLOAT2FRAC32(0d);
                tapers[4].frB = FLOAT2FRAC32(0.528817652385905);
                tapers[4].frC = FLOAT2FRAC32(-0.4585899821532425);
                tapers[4].frD = FLOAT2FRAC32(0.2352657041305265);
                tapers[4].frE = FLOAT2FRAC32(-0.0552686275792595);
                tapers[4].iScale2 = 2;
            }
            return tapers;
        }
    }

    /// <summary>
    /// Four input ranges that together cover 0 to 65535, each mapped linearly onto its own output
    /// range in hundredths of a millisecond. Each segment starts one above the previous segment's
    /// iInMax, and the search in dispFxParmValDelayTimePwExt depends on that ordering.
    /// </summary>
    private static pwSegment[] PwSegments
    {
        get
        {
            if (pwSegments == null)
            {
                pwSegments = new pwSegment[4];
                pwSegments[0].iInMin = 0u;
                pwSegments[0].iInMax = 5120u;
                pwSegments[0].iOutMin = 3000u;
                pwSegments[0].iOutMax = 5000u;
                pwSegments[1].iInMin = 5121u;
                pwSegments[1].iInMax = 11520u;
                pwSegments[1].iOutMin = 5200u;
                pwSegments[1].iOutMax = 10000u;
                pwSegments[2].iInMin = 11521u;
                pwSegments[2].iInMax = 49920u;
                pwSegments[2].iOutMin = 10500u;
                pwSegments[2].iOutMax = 85000u;
                pwSegments[3].iInMin = 49921u;
                pwSegments[3].iInMax = 65535u;
                pwSegments[3].iOutMin = 86000u;
                pwSegments[3].iOutMax = 145000u;
            }
            return pwSegments;
        }
    }

    /// <summary>
    /// Converts a real coefficient to Q31 fixed point by multiplying by 2^31 and truncating toward
    /// zero, so 0.5 becomes 1073741824. The input has to lie in [-1, 1), since anything outside
    /// does not fit an int; every coefficient in Tapers does.
    /// </summary>
    private static int FLOAT2FRAC32(double A)
    {
        return (int)(A * 2.147483648e+09);
    }

    /// <summary>
    /// Shows a percentage in hundredths: the position is scaled to 0..10000 and printed by
    /// int2string4. Position 32768 gives 327680000 / 65535 = 5000, shown as "50.0%", and 65535
    /// gives 10000, shown as " 100%".
    /// </summary>
    public static string dispFxParmValPercent(ushort iPotVal16)
    {
        uint value = iPotVal16;
        value = (uint)((long)(value * 10000ul) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sPercentSymb;
        return s_sDefaultString;
    }

    /// <summary>
    /// Centres the scale on zero using floating point instead of the integer helpers, so position 0
    /// gives -0.5, shown as "-50%", and 65535 gives "50%". The "0%" format multiplies by 100,
    /// rounds to a whole number and takes the percent sign from the current culture. This formatter
    /// does not touch s_sDefaultString.
    /// </summary>
    public static string dispFxParmValPercent5050(ushort iPotVal16)
    {
        return (iPotVal16 / 65535d - 0.5).ToString("0%");
    }

    /// <summary>
    /// Maps the position to -100..100 but prints only the magnitude, trimmed of leading zeros, so
    /// the sign is lost. Position 0 gives "100%", 32768 gives -100 + 6553600 / 65535 = 0, shown as
    /// "0%", and 65535 gives "100%".
    /// </summary>
    public static string dispFxParmValPercentPos100100(ushort iPotVal16)
    {
        int minValue = -100;
        int maxValue = 100;
        int value = iPotVal16;
        string result = string.Empty;
        // The product (long)value * 200 stays non-negative, so the truncating division yields
        // 0..200 before the offset of -100 is added.
        value = (int)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        if (value < 0)
        {
            value *= -1;
        }
        // Splits the magnitude into hundreds, tens and ones. The tens digit is kept whenever
        // hundreds is non-zero, so 100 prints as "100" rather than "10".
        int hundreds = value / 100;
        int tens = value / 10 % 10;
        int ones = value % 10;
        if (hundreds != 0)
        {
            // 48 is the code of '0', so adding a digit value gives that digit's character.
            result += Convert.ToChar(48 + hundreds);
        }
        if (tens != 0 || hundreds != 0)
        {
            result += Convert.ToChar(48 + tens);
        }
        result += Convert.ToChar(48 + ones);
        result += "%";
        return result;
    }

    /// <summary>
    /// Shows a two-way mix as "left:right", where the two sides always add up to 100. With minValue
    /// 100 and maxValue 0 the left side falls as the position rises. Position 0 gives "100:0",
    /// 32768 gives 100 + (-3276800 / 65535) = 100 - 50 = 50, shown as "50:50", and 65535 gives
    /// "0:100".
    /// </summary>
    public static string dispFxParmValBlend(ushort iPotVal16)
    {
        int minValue = 100;
        int maxValue = 0;
        int value = iPotVal16;
        string result = string.Empty;
        // The product here is negative and C# integer division truncates toward zero, so position
        // 1 still gives a left side of 100.
        int left = (int)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int right = 100 - left;
        int hundreds = left / 100;
        int tens = left / 10 % 10;
        int ones = left % 10;
        if (hundreds != 0)
        {
            result += Convert.ToChar(48 + hundreds);
        }
        if (tens != 0 || hundreds != 0)
        {
            result += Convert.ToChar(48 + tens);
        }
        result += Convert.ToChar(48 + ones);
        // Each side is printed with the same leading-zero trimming as
        // dispFxParmValPercentPos100100, separated by the colon.
        result += ":";
        hundreds = right / 100;
        tens = right / 10 % 10;
        ones = right % 10;
        if (hundreds != 0)
        {
            result += Convert.ToChar(48 + hundreds);
        }
        if (tens != 0 || hundreds != 0)
        {
            result += Convert.ToChar(48 + tens);
        }
        result += Convert.ToChar(48 + ones);
        return result;
    }

    private static string dispFxParmValDelayTime(ushort iPotVal16)
    {
        uint value = iPotVal16;
        value = taperPoly(value, taperTypes.eTaper30);
        value = (uint)(3000L + (long)(value * 97000ul) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sms;
        return s_sDefaultString;
    }

    /// <summary>
    /// Untapered full-range delay: the position is mapped linearly to 3000..111000 hundredths of a
    /// millisecond and printed as a four-character field. Position 0 gives "30.0ms" and 65535 gives
    /// "1110ms". Position 32768 gives 3000 + 3538944000 / 65535 = 3000 + 54000 = 57000, shown as "
    /// 570ms".
    /// </summary>
    private static string dispFxParmValDelayTimeMinMaxFull(ushort iPotVal16)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN * 100;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX * 100;
        uint value = iPotVal16;
        // The product is taken as a long because 65535 * 108000 is larger than the int range.
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sms;
        return s_sDefaultString;
    }

    /// <summary>
    /// Inverse of the full-range formatter in whole milliseconds: the input is clamped to 30..1110,
    /// then scaled as (ms - 30) * 65535 / 1080. 570 ms gives 540 * 65535 / 1080 = 32767. The
    /// forward formatter turns 32767 into 56999, shown as " 569ms", because both directions
    /// truncate.
    /// </summary>
    private static ushort invFxParmValDelayTimeMinMaxFull(ushort iValueMs)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX;
        // Clamping before the subtraction keeps (iValueMs - minValue) non-negative and the product
        // at most 1080 * 65535, which fits an int.
        iValueMs = (ushort)(iValueMs < minValue ? minValue : iValueMs);
        iValueMs = (ushort)(iValueMs > maxValue ? maxValue : iValueMs);
        ushort potValue = (ushort)((iValueMs - minValue) * MAX_INPUT_VALUE / (maxValue - minValue));
        return potValue;
    }

    /// <summary>
    /// Same as the full-range formatter, but the position first passes through the eTaper30
    /// polynomial, so milliseconds are no longer linear in the position. taperPoly clamps its
    /// output to the pot range, so the result still stays within 30..1110 ms.
    /// </summary>
    private static string dispFxParmValDelayTimeMinMaxFullT30(ushort iPotVal16)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN * 100;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX * 100;
        uint value = iPotVal16;
        value = taperPoly(value, taperTypes.eTaper30);
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sms;
        return s_sDefaultString;
    }

    /// <summary>
    /// Half-range delay over 3000..55500 hundredths of a millisecond, from "30.0ms" to " 555ms".
    /// The intermediate is held in a ushort, which the upper bound of 55500 still fits.
    /// </summary>
    public static string dispFxParmValDelayTimeMinMaxHalf(ushort iPotVal16)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN * 100;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX * 100 / 2;
        ushort value = iPotVal16;
        value = (ushort)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sms;
        return s_sDefaultString;
    }

    private static ushort invFxParmValDelayTimeMinMaxHalf(ushort iValueMs)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX / 2;
        iValueMs = (ushort)(iValueMs < minValue ? minValue : iValueMs);
        iValueMs = (ushort)(iValueMs > maxValue ? maxValue : iValueMs);
        ushort potValue = (ushort)((iValueMs - minValue) * MAX_INPUT_VALUE / (maxValue - minValue));
        return potValue;
    }

    /// <summary>
    /// Third-range delay over 3000..37000 hundredths of a millisecond, from "30.0ms" to " 370ms".
    /// </summary>
    private static string dispFxParmValDelayTimeMinMaxThird(ushort iPotVal16)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN * 100;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX * 100 / 3;
        uint value = iPotVal16;
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sms;
        return s_sDefaultString;
    }

    private static ushort invFxParmValDelayTimeMinMaxThird(ushort iValueMs)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX / 3;
        iValueMs = (ushort)(iValueMs < minValue ? minValue : iValueMs);
        iValueMs = (ushort)(iValueMs > maxValue ? maxValue : iValueMs);
        ushort potValue = (ushort)((iValueMs - minValue) * MAX_INPUT_VALUE / (maxValue - minValue));
        return potValue;
    }

    /// <summary>
    /// Half-range delay passed through the eTaper30 curve, then given the same 3000..55500 mapping
    /// as the untapered version.
    /// </summary>
    private static string dispFxParmValDelayTimeMinMaxHalfT30(ushort iPotVal16)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN * 100;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX * 100 / 2;
        uint value = iPotVal16;
        value = taperPoly(value, taperTypes.eTaper30);
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sms;
        return s_sDefaultString;
    }

    /// <summary>
    /// Third-range delay passed through the eTaper30 curve, then given the 3000..37000 mapping.
    /// </summary>
    private static string dispFxParmValDelayTimeMinMaxThirdT30(ushort iPotVal16)
    {
        int minValue = FXPARM_DLYMINMAX_FULL_MIN * 100;
        int maxValue = FXPARM_DLYMINMAX_FULL_MAX * 100 / 3;
        uint value = iPotVal16;
        value = taperPoly(value, taperTypes.eTaper30);
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sms;
        return s_sDefaultString;
    }

    /// <summary>
    /// Piecewise-linear delay: finds the PwSegments entry whose input range holds the position and
    /// interpolates within it, giving hundredths of a millisecond. Position 5120 ends segment 0 at
    /// 5000, shown as "50.0ms". Position 30000 falls in segment 2 and gives 10500 + 18479 * 74500 /
    /// 38399 = 46352, shown as " 463ms", and 65535 gives 145000, shown as "1450ms".
    /// </summary>
    public static string dispFxParmValDelayTimePwExt(ushort iPotVal16)
    {
        uint value = iPotVal16;
        int segmentCount = 4;
        pwSegment segment = PwSegments[segmentCount - 1];
        // Starts from the last segment and walks down from the second-to-last, replacing the
        // choice whenever the position is at or below that segment's iInMax. The final replacement
        // is the lowest matching segment, which is the right one only because the ranges ascend
        // without gaps.
        for (int index = segmentCount - 2; index >= 0; index--)
        {
            if (value <= PwSegments[index].iInMax)
            {
                segment = PwSegments[index];
            }
        }
        // The chosen segment's iInMin never exceeds the position, so the unsigned subtraction
        // cannot wrap; the product is widened to ulong before the division.
        value = (uint)(segment.iOutMin + (ulong)(value - segment.iInMin) * (segment.iOutMax - segment.iOutMin) / (segment.iInMax - segment.iInMin));
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sms;
        return s_sDefaultString;
    }

    /// <summary>
    /// Ratio scale from 200 to 100000 hundredths, shown without a unit. Position 0 gives 200, shown
    /// as " 2.0", and 65535 gives 100000, shown as "1000".
    /// </summary>
    public static string dispFxParmValCmpRatio(ushort iPotVal16)
    {
        int minValue = 200;
        int maxValue = 100000;
        uint value = iPotVal16;
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        return s_sDefaultString;
    }

    /// <summary>
    /// LFO rate passed through the eTaper30 curve, then mapped to 8..1000 hundredths of a hertz. It
    /// prints with int2string4, so values from 100 to 999 show one decimal: 500 gives " 5.0Hz",
    /// whereas the linear version shows two decimals.
    /// </summary>
    public static string dispFxParmValFreq0810LFO(ushort iPotVal16)
    {
        int minValue = 8;
        int maxValue = 1000;
        uint value = iPotVal16;
        value = taperPoly(value, taperTypes.eTaper30);
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        s_sDefaultString += sHz;
        return s_sDefaultString;
    }

    /// <summary>
    /// Linear LFO rate over the same 8..1000 range, printed with int2string4ext so that rates below
    /// 10 Hz keep two decimals. Position 0 gives "0.08Hz", a value of 500 gives "5.00Hz", and 65535
    /// gives "10.0Hz".
    /// </summary>
    public static string dispFxParmValFreq0810LFOLinear(ushort iPotVal16)
    {
        uint value = iPotVal16;
        value = (uint)(8ul + value * 992ul / (uint)MAX_INPUT_VALUE);
        int2string4ext(value, out s_sDefaultString);
        s_sDefaultString += sHz;
        return s_sDefaultString;
    }

    /// <summary>
    /// Tremolo rate over 130..1000 hundredths of a hertz, printed with two decimals below 10 Hz.
    /// Position 0 gives "1.30Hz" and 65535 gives "10.0Hz".
    /// </summary>
    public static string dispFxParmRateTremolo(ushort iPotVal16)
    {
        uint value = iPotVal16;
        value = (uint)(130L + (long)(value * 870ul) / MAX_INPUT_VALUE);
        int2string4ext(value, out s_sDefaultString);
        s_sDefaultString += sHz;
        return s_sDefaultString;
    }

    /// <summary>
    /// Rate over 67..567 hundredths of a hertz, from "0.67Hz" to "5.67Hz", using the two-decimal
    /// helper.
    /// </summary>
    public static string dispFxParmRateVibratone(ushort iPotVal16)
    {
        int minValue = 67;
        int maxValue = 567;
        uint value = iPotVal16;
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4ext(value, out s_sDefaultString);
        s_sDefaultString += sHz;
        return s_sDefaultString;
    }

    /// <summary>
    /// Fallback scale for dispFxParmValue over 100..1000 hundredths, shown with no unit. Position 0
    /// shows " 1.0" and 65535 shows "10.0".
    /// </summary>
    private static string dispFxParmValPot110(ushort iPotVal16)
    {
        int minValue = 100;
        int maxValue = 1000;
        uint value = iPotVal16;
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        return s_sDefaultString;
    }

    private static string dispFxParmValPot112(ushort iPotVal16)
    {
        int minValue = 100;
        int maxValue = 1200;
        uint value = iPotVal16;
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        return s_sDefaultString;
    }

    private static string dispFxParmValPot010(ushort iPotVal16)
    {
        int minValue = 0;
        int maxValue = 1000;
        uint value = iPotVal16;
        value = (uint)(minValue + (long)value * (maxValue - minValue) / MAX_INPUT_VALUE);
        int2string4(value, out s_sDefaultString);
        return s_sDefaultString;
    }

    /// <summary>
    /// Pitch shift in 20-cent steps from -2400 to +2400, shown in hundredths, so 2400 cents reads
    /// "24.0". Only the top 8 bits of the position are used. Input 0 gives "-24.0", 255 gives
    /// stepIndex 240 and "+24.0", and 128 gives 128 * 240 / 255 = 120, which is 0 cents and shows
    /// "0.00" with no sign.
    /// </summary>
    private static string dispFxParmTypePitch2Down2Up(ushort iPotVal16)
    {
        int value = iPotVal16 >> 8;
        string sign = string.Empty;
        int minCents = -2400;
        int maxCents = 2400;
        int step = 20;
        // 4800 / 20 gives 240 steps, so the 256 input codes map onto 241 outputs and some
        // neighbouring codes share a step.
        int stepCount = (maxCents - minCents) / step;
        int stepIndex = value * stepCount / 255;
        value = minCents + stepIndex * step;
        // The magnitude is formatted separately and the sign is put in front afterwards; zero gets
        // no sign.
        if (value < 0)
        {
            value *= -1;
            sign += '-';
        }
        else if (value != 0)
        {
            sign += '+';
        }
        int2string4ext((uint)value, out s_sDefaultString);
        s_sDefaultString = sign + s_sDefaultString;
        return s_sDefaultString;
    }

    /// <summary>
    /// Formats a value in hundredths into exactly four characters, keeping two decimals for small
    /// values. Six digits are split out from the hundred-thousands place down. 123456 gives "1234",
    /// 12345 gives " 123", 1234 gives "12.3", 567 gives "5.67" and 67 gives "0.67". It differs from
    /// int2string4 only for 100..999, where this shows two decimals instead of a space-padded one.
    /// </summary>
    private static void int2string4ext(uint iInputValue, out string pOutStr)
    {
        byte[] digits = new byte[6];
        char[] chars = new char[4];
        // Each digit is masked with 15 here and OR-ed with 48 below; for the digits 0 to 9 this is
        // the same as adding '0'.
        int remainder = (int)(iInputValue / 100000u);
        digits[0] = (byte)(15 & remainder);
        remainder = (int)iInputValue - 100000 * remainder;
        digits[1] = (byte)(15 & remainder / 10000);
        remainder -= 10000 * (remainder / 10000);
        digits[2] = (byte)(15 & remainder / 1000);
        remainder -= 1000 * (remainder / 1000);
        digits[3] = (byte)(15 & remainder / 100);
        remainder -= 100 * (remainder / 100);
        digits[4] = (byte)(15 & remainder / 10);
        remainder -= 10 * (remainder / 10);
        digits[5] = (byte)(15 & remainder);
        // The highest non-zero place decides the layout; from 10000 to 99999 a leading space pads
        // the three-digit whole part.
        if (digits[0] != 0)
        {
            chars[0] = Convert.ToChar(digits[0] | 48);
            chars[1] = Convert.ToChar(digits[1] | 48);
            chars[2] = Convert.ToChar(digits[2] | 48);
            chars[3] = Convert.ToChar(digits[3] | 48);
        }
        else if (digits[1] != 0)
        {
            chars[0] = ' ';
            chars[1] = Convert.ToChar(digits[1] | 48);
            chars[2] = Convert.ToChar(digits[2] | 48);
            chars[3] = Convert.ToChar(digits[3] | 48);
        }
        else if (digits[2] != 0)
        {
            chars[0] = Convert.ToChar(digits[2] | 48);
            chars[1] = Convert.ToChar(digits[3] | 48);
            chars[2] = '.';
            chars[3] = Convert.ToChar(digits[4] | 48);
        }
        else if (digits[3] != 0)
        {
            chars[0] = Convert.ToChar(digits[3] | 48);
            chars[1] = '.';
            chars[2] = Convert.ToChar(digits[4] | 48);
            chars[3] = Convert.ToChar(digits[5] | 48);
        }
        else
        {
            chars[0] = Convert.ToChar(48);
            chars[1] = '.';
            chars[2] = Convert.ToChar(digits[4] | 48);
            chars[3] = Convert.ToChar(digits[5] | 48);
        }
        pOutStr = new string(chars);
    }

    /// <summary>
    /// Four-character layout of a value in hundredths, with one decimal where there is room. 123456
    /// gives "1234", 12345 gives " 123", 1234 gives "12.3", 567 gives " 5.6" and 67 gives "0.67".
    /// The callers here pass at most 145000.
    /// </summary>
    private static void int2string4(uint iInputValue, out string pOutStr)
    {
        byte[] digits = new byte[6];
        char[] chars = new char[4];
        int remainder = (int)(iInputValue / 100000u);
        digits[0] = (byte)(15 & remainder);
        remainder = (int)(iInputValue - 100000L * remainder);
        digits[1] = (byte)(15 & remainder / 10000);
        remainder -= 10000 * (remainder / 10000);
        digits[2] = (byte)(15 & remainder / 1000);
        remainder -= 1000 * (remainder / 1000);
        digits[3] = (byte)(15 & remainder / 100);
        remainder -= 100 * (remainder / 100);
        digits[4] = (byte)(15 & remainder / 10);
        remainder -= 10 * (remainder / 10);
        digits[5] = (byte)(15 & remainder);
        // A non-zero digits[0] means the value is 100000 or more, so only whole units are shown.
        if (digits[0] != 0)
        {
            chars[0] = Convert.ToChar(digits[0] | 48);
            chars[1] = Convert.ToChar(digits[1] | 48);
            chars[2] = Convert.ToChar(digits[2] | 48);
            chars[3] = Convert.ToChar(digits[3] | 48);
        }
        else if (digits[1] != 0)
        {
            chars[0] = ' ';
            chars[1] = Convert.ToChar(digits[1] | 48);
            chars[2] = Convert.ToChar(digits[2] | 48);
            chars[3] = Convert.ToChar(digits[3] | 48);
        }
        else if (digits[2] != 0)
        {
            chars[0] = Convert.ToChar(digits[2] | 48);
            chars[1] = Convert.ToChar(digits[3] | 48);
            chars[2] = '.';
            chars[3] = Convert.ToChar(digits[4] | 48);
        }
        else if (digits[3] != 0)
        {
            chars[0] = ' ';
            chars[1] = Convert.ToChar(digits[3] | 48);
            chars[2] = '.';
            chars[3] = Convert.ToChar(digits[4] | 48);
        }
        else
        {
            chars[0] = Convert.ToChar(48);
            chars[1] = '.';
            chars[2] = Convert.ToChar(digits[4] | 48);
            chars[3] = Convert.ToChar(digits[5] | 48);
        }
        pOutStr = new string(chars);
    }

    /// <summary>
    /// Evaluates a fourth-order polynomial taper in fixed point and returns a new position on the
    /// same 0..65535 scale. The input is shifted to Q31 and its powers up to x^4 are formed; each
    /// term is a Q31 coefficient times a Q31 power, a Q62 product summed in a long. For slot 0 (frB
    /// 0.5, iScale2 1), position p becomes x = p * 2^15, the sum is 2^30 * p * 2^15 = p * 2^45, and
    /// the shift of 45 returns p.
    /// </summary>
    private static uint taperPoly(uint iPotVal, taperTypes eType)
    {
        taperStruct taper = Tapers[(int)eType];
        // With POT_BITS at 16 this shifts by 15, putting 65535 at 2147450880, just under 2^31, so
        // x reads as a Q31 fraction below 1.
        int x = (int)iPotVal << (32 - POT_BITS - 1);
        // The product of two Q31 numbers is a Q62 value held in a long, and shifting it right by
        // 31 brings it back to Q31. Since x is below 1, no power exceeds it.
        int x2 = (int)((long)x * x >> 31);
        int x3 = (int)((long)x2 * x >> 31);
        int x4 = (int)((long)x2 * x2 >> 31);
        long accumulator = (long)taper.frA << 32;
        accumulator += (long)taper.frB * x;
        accumulator += (long)taper.frC * x2;
        accumulator += (long)taper.frD * x3;
        accumulator += (long)taper.frE * x4;
        // A shift of 46 - iScale2 brings the Q62 sum down to the 16-bit scale and also multiplies
        // the result by 2^iScale2, which is how iScale2 enlarges the stored coefficients.
        accumulator >>= 64 - (POT_BITS + 1) - (taper.iScale2 + 1);
        // Clamping to the pot range means a curve that overshoots or dips below zero still yields
        // a valid position.
        if (accumulator > MAX_INPUT_VALUE)
        {
            accumulator = MAX_INPUT_VALUE;
        }
        else if (accumulator < 0L)
        {
            accumulator = 0L;
        }
        return (uint)accumulator;
    }

    /// <summary>
    /// Prints an integer index with no leading zeros, capping it at MAX_PARM_INT4, so 42 shows "42"
    /// and 12000 shows "9999".
    /// </summary>
    private static string dispFxParmEnumInteger4(uint iIndex)
    {
        byte[] digits = new byte[4];
        int value = (int)iIndex;
        if (value > MAX_PARM_INT4)
        {
            value = MAX_PARM_INT4;
        }
        digits[0] = (byte)(15 & value / 1000);
        value -= 1000 * (value / 1000);
        digits[1] = (byte)(15 & value / 100);
        value -= 100 * (value / 100);
        digits[2] = (byte)(15 & value / 10);
        value -= 10 * (value / 10);
        digits[3] = (byte)(15 & value);
        s_sDefaultString = string.Empty;
        if (digits[0] != 0)
        {
            s_sDefaultString += Convert.ToChar(digits[0] | 48);
            s_sDefaultString += Convert.ToChar(digits[1] | 48);
            s_sDefaultString += Convert.ToChar(digits[2] | 48);
            s_sDefaultString += Convert.ToChar(digits[3] | 48);
        }
        else if (digits[1] != 0)
        {
            s_sDefaultString += Convert.ToChar(digits[1] | 48);
            s_sDefaultString += Convert.ToChar(digits[2] | 48);
            s_sDefaultString += Convert.ToChar(digits[3] | 48);
        }
        else if (digits[2] != 0)
        {
            s_sDefaultString += Convert.ToChar(digits[2] | 48);
            s_sDefaultString += Convert.ToChar(digits[3] | 48);
        }
        else
        {
            s_sDefaultString += Convert.ToChar(digits[3] | 48);
        }
        return s_sDefaultString;
    }

    /// <summary>
    /// Returns the label at iIndex, or "Custom" when the index lies past the list. iListLength must
    /// not exceed the array length; every caller here meets this by passing the array's own length
    /// or the matching Count.
    /// </summary>
    private static string dispEnumCommon(int iIndex, string[] pStrings, int iListLength)
    {
        if (iIndex > iListLength - 1)
        {
            return sCustom;
        }
        return pStrings[iIndex];
    }

    /// <summary>
    /// Builds a gate threshold label from the template s_sGateThresh by overwriting its second and
    /// third characters with a two-digit number. Index i gives 96 - 6 * i, so index 0 shows "-96dB"
    /// and the clamped top index 4 shows "-72dB".
    /// </summary>
    private static string dispFxParmEnumGateThresh(int iIndex)
    {
        byte topThreshold = 96;
        // An index past the end is clamped to the last step instead of falling back to "Custom" as
        // the list types do.
        if (iIndex >= s_sGateThresh.Length)
        {
            iIndex = s_sGateThresh.Length - 1;
        }
        char[] chars = s_sGateThresh.ToCharArray();
        byte threshold = (byte)(topThreshold - 6 * iIndex);
        byte digit = (byte)(15 & threshold / 10);
        chars[1] = (char)(digit | 48);
        threshold = (byte)(threshold - 10 * (threshold / 10));
        digit = (byte)(15 & threshold);
        chars[2] = (char)(digit | 48);
        return new string(chars);
    }

    /// <summary>
    /// Formats a tap time given in whole milliseconds, splitting out four digit places. Values of
    /// 1000 or more show as seconds with three decimals, so 1234 gives "1.234 s". Smaller values
    /// show as trimmed milliseconds, so 250 gives "250 ms" and 7 gives "7 ms".
    /// </summary>
    public static string dispFxParmEnumTapTimeInMs(int iIndex)
    {
        byte[] digits = new byte[4];
        string result = string.Empty;
        int value = iIndex;
        digits[0] = (byte)(15 & value / 1000);
        value -= 1000 * (value / 1000);
        digits[1] = (byte)(15 & value / 100);
        value -= 100 * (value / 100);
        digits[2] = (byte)(15 & value / 10);
        value -= 10 * (value / 10);
        digits[3] = (byte)(15 & value);
        if (digits[0] != 0)
        {
            result += (char)(digits[0] | 48);
            result += '.';
            result += (char)(digits[1] | 48);
            result += (char)(digits[2] | 48);
            result += (char)(digits[3] | 48);
            result += ' ';
            result += 's';
        }
        else if (digits[1] != 0)
        {
            result += (char)(digits[1] | 48);
            result += (char)(digits[2] | 48);
            result += (char)(digits[3] | 48);
            result += ' ';
            result += 'm';
            result += 's';
        }
        else if (digits[2] != 0)
        {
            result += (char)(digits[2] | 48);
            result += (char)(digits[3] | 48);
            result += ' ';
            result += 'm';
            result += 's';
        }
        else
        {
            result += (char)(digits[3] | 48);
            result += ' ';
            result += 'm';
            result += 's';
        }
        return result;
    }

    /// <summary>
    /// Looks up a genre's display text, returning "None" for any value missing from the table
    /// rather than throwing.
    /// </summary>
    public static string GetGenreDisplayName(GeneralUtil.Genre genre)
    {
        if (!_genreDisplayNames.ContainsKey(genre))
        {
            return "None";
        }
        return _genreDisplayNames[genre];
    }

    /// <summary>
    /// Label texts shared by the lookup tables; several tables reuse the same field, for instance
    /// sOff.
    /// </summary>
    private static string sTweed_Clean = "Tweed Clean";
    private static string sTweed_Drive = "Tweed Drive";
    private static string sTweed_Dirt = "Tweed Dirt";
    private static string sBlackfaceCln = "BlackfaceCln";
    private static string sBlackfaceDrv = "BlackfaceDrv";
    private static string sBlackfaceDst = "BlackfaceDst";
    private static string sJazzmaster = "Jazzmaster";
    private static string sGarage_Rock = "Garage Rock";
    private static string sGarage_Punk = "Garage Punk";
    private static string sVery_Distorted = "VeryDistorted";
    private static string sBrit_Jangle = "Brit Jangle";
    private static string sBrit_Blues = "Brit Blues";
    private static string sBritish_Steel = "British Steel";
    private static string sModernCrunch = "ModernCrunch";
    private static string sModern_Metal = "Modern Metal";
    private static string sModern_Shred = "Modern Shred";
    private static string sHotRod_Grit = "HotRod Grit";
    private static string sHotRod_Lead = "HotRod Lead";
    private static string sAcou_Dred_M = "Acou Dred M";
    private static string sAcou_Jumbo = "Acou Jumbo";
    private static string sAcou_Dred_R = "Acou Dred R";
    private static string sAcou_Parlor = "Acou Parlor";
    private static string sPercentSymb = "%";
    private static string sBass_Boost = "Bass Boost";
    private static string sBPF = "BPF";
    private static string sBright_Light = "Bright Light";
    private static string sContrary = "Contrary";
    /// <summary>
    /// Returned by dispEnumCommon for an index beyond the end of its list.
    /// </summary>
    private static string sCustom = "Custom";
    private static string sFull_Body = "Full Body";
    private static string sFull_Stack = "Full Stack";
    private static string sHigh = "High";
    private static string sHPF = "HPF";
    private static string sHz = "Hz";
    private static string sLess = "Less";
    private static string sLow = "Low";
    private static string sLPF = "LPF";
    private static string sMax = "Max";
    private static string sMid = "Mid";
    private static string sMode_1 = "1 2 -";
    private static string sMode_2 = "- 2 3";
    private static string sMode_3 = "1 - 3";
    private static string sMode_4 = "1 2 3";
    private static string sMore = "More";
    private static string sMatch = "Match";
    /// <summary>
    /// Unit appended after every delay-time formatter's four-character field.
    /// </summary>
    private static string sms = "ms";
    private static string sNone = "None";
    private static string sNew_Metal = "New Metal";
    private static string sOff = "Off";
    private static string sOn = "On";
    private static string sPost_Dist = "Post Dist";
    private static string sPre_Dist = "Pre Dist";
    private static string sQuadrature = "Quadrature";
    private static string sRazors_Edge = "Razors Edge";
    private static string sSine = "Sine";
    private static string sSuper = "Super";
    private static string sSuper_Bright = "Super Bright";
    private static string sTriangle = "Triangle";
    private static string sUnison = "Unison";
    /// <summary>
    /// Backing fields for the table properties above; each stays null until the first read of its
    /// property builds it.
    /// </summary>
    private static Dictionary<OnOff, string> onOffStrings = null;
    private static Dictionary<DiatonicPitchShift, string> diatonicPitchShiftStrings = null;
    private static Dictionary<Key, string> keyStrings = null;
    private static Dictionary<DiatonicPitchShiftScale, string> dpsScaleStrings = null;
    private static Dictionary<LFOPhase, string> lfoPhaseStrings = null;
    private static Dictionary<Timbre, string> timbreStrings = null;
    private static Dictionary<Sag, string> sagStrings = null;
    private static Dictionary<CabSim, string> cabSimStrings = null;
    private static Dictionary<CabSimBronco, string> cabSimBroncoStrings = null;
    private static Dictionary<MicSim, string> micSimStrings = null;
    private static Dictionary<LowHigh, string> lowHighStrings = null;
    private static Dictionary<LowUltra12, string> lowUltra12Strings = null;
    private static Dictionary<FilterType, string> filterTypeStrings = null;
    private static Dictionary<WahMode, string> wahModeStrings = null;
    private static Dictionary<LowMax, string> lowMaxStrings = null;
    private static Dictionary<LowMax, string> lowMaxNoOffStrings = null;
    private static Dictionary<MultiTapMode, string> multiTapModeStrings = null;
    private static Dictionary<LFOShape, string> lfoShapeStrings = null;
    private static Dictionary<AmpGDECII, string> ampGDECIIStrings = null;
    private static Dictionary<PrePost, string> prePostStrings = null;
    /// <summary>
    /// Backing fields for Tapers and PwSegments, built on the first read like the dictionaries.
    /// </summary>
    private static taperStruct[] tapers = null;
    private static pwSegment[] pwSegments = null;
    /// <summary>
    /// Resolution of a pot position in bits; MAX_INPUT_VALUE and the shifts in taperPoly are
    /// derived from it.
    /// </summary>
    private static int POT_BITS = 16;
    /// <summary>
    /// Evaluates to 65535. Static initializers run in the order written, so this field must stay
    /// after POT_BITS. If it were moved before, it would read POT_BITS as 0, become 0, and make
    /// every formatter divide by zero.
    /// </summary>
    private static int MAX_INPUT_VALUE = (1 << POT_BITS) - 1;
    /// <summary>
    /// Delay limits in whole milliseconds. The formatters multiply them by 100 to work in
    /// hundredths, while the inverse functions and range queries use them directly.
    /// </summary>
    private static int FXPARM_DLYMINMAX_FULL_MIN = 30;
    private static int FXPARM_DLYMINMAX_FULL_MAX = 1110;
    /// <summary>
    /// These public fields are set independently and not derived from FXPARM_DLYMINMAX_FULL_MIN or
    /// FULL_MAX, so changing one set leaves the other as it was.
    /// </summary>
    public static int s_iFullDlyMsTimeMin = 30;
    public static int s_iFullDlyMsTimeLength = 1111;
    public static int s_iHalfDlyMsTimeLength = 556;
    public static int s_iThirdDlyMsTimeLength = 371;
    /// <summary>
    /// Upper bound shared by dispFxParmEnumInteger4 and the Integer4 list length.
    /// </summary>
    private static int MAX_PARM_INT4 = 9999;
    /// <summary>
    /// Template for gate thresholds. Its length is also the number of threshold steps, and
    /// characters 1 and 2 are overwritten with digits, so it needs at least three characters.
    /// </summary>
    public static string s_sGateThresh = "-XXdB";
    /// <summary>
    /// Shared scratch output: most formatters write their result here and then return it. Strings
    /// are immutable, so a later call replaces the field but does not change strings already handed
    /// out.
    /// </summary>
    private static string s_sDefaultString = string.Empty;

    /// <summary>
    /// Display text per genre, built once when the type is initialised. A repeated key would make
    /// this initializer throw and the whole class fail to initialise, not just the genre lookups.
    /// </summary>
    private static IDictionary<GeneralUtil.Genre, string> _genreDisplayNames = new Dictionary<GeneralUtil.Genre, string>
    {
        { GeneralUtil.Genre.None, "None" },
        { GeneralUtil.Genre.Acoustic, "Acoustic" },
        { GeneralUtil.Genre.Alternative, "Alternative" },
        { GeneralUtil.Genre.AlternativeRock, "Alternative Rock" },
        { GeneralUtil.Genre.Americana, "Americana" },
        { GeneralUtil.Genre.Ballad, "Ballad" },
        { GeneralUtil.Genre.Bebop, "Bebop" },
        { GeneralUtil.Genre.Blues, "Blues" },
        { GeneralUtil.Genre.Classical, "Classical" },
        { GeneralUtil.Genre.ClassicRock, "Classic Rock" },
        { GeneralUtil.Genre.Country, "Country" },
        { GeneralUtil.Genre.Dance, "Dance" },
        { GeneralUtil.Genre.DeathMetal, "Death Metal" },
        { GeneralUtil.Genre.Disco, "Disco" },
        { GeneralUtil.Genre.Electronic, "Electronic" },
        { GeneralUtil.Genre.Folk, "Folk" },
        { GeneralUtil.Genre.FolkRock, "Folk Rock" },
        { GeneralUtil.Genre.Funk, "Funk" },
        { GeneralUtil.Genre.Fusion, "Fusion" },
        { GeneralUtil.Genre.Gospel, "Gospel" },
        { GeneralUtil.Genre.Grunge, "Grunge" },
        { GeneralUtil.Genre.HardRock, "Hard Rock" },
        { GeneralUtil.Genre.HipHop, "Hip-Hop" },
        { GeneralUtil.Genre.Indie, "Indie" },
        { GeneralUtil.Genre.Industrial, "Industrial" },
        { GeneralUtil.Genre.Instrumental, "Instrumental" },
        { GeneralUtil.Genre.Jazz, "Jazz" },
        { GeneralUtil.Genre.Latin, "Latin" },
        { GeneralUtil.Genre.Metal, "Metal" },
        { GeneralUtil.Genre.NewAge, "New Age" },
        { GeneralUtil.Genre.NewWave, "New Wave" },
        { GeneralUtil.Genre.Oldies, "Oldies" },
        { GeneralUtil.Genre.Other, "Other" },
        { GeneralUtil.Genre.Pop, "Pop" },
        { GeneralUtil.Genre.ProgressiveRock, "Progressive Rock" },
        { GeneralUtil.Genre.Psychedelic, "Psychedelic" },
        { GeneralUtil.Genre.Punk, "Punk" },
        { GeneralUtil.Genre.PunkRock, "Punk Rock" },
        { GeneralUtil.Genre.Rap, "Rap" },
        { GeneralUtil.Genre.Reggae, "Reggae" },
        { GeneralUtil.Genre.RnB, "R&B" },
        { GeneralUtil.Genre.Rock, "Rock" },
        { GeneralUtil.Genre.Rockabilly, "Rockabilly" },
        { GeneralUtil.Genre.RockAndRoll, "Rock & Roll" },
        { GeneralUtil.Genre.Ska, "Ska" },
        { GeneralUtil.Genre.Soul, "Soul" },
        { GeneralUtil.Genre.Soundtrack, "Soundtrack" },
        { GeneralUtil.Genre.SouthernRock, "Southern Rock" },
        { GeneralUtil.Genre.Swing, "Swing" },
        { GeneralUtil.Genre.Techno, "Techno" },
        { GeneralUtil.Genre.ACapella, "A Capella" },
        { GeneralUtil.Genre.Acid, "Acid" },
        { GeneralUtil.Genre.AcidJazz, "Acid Jazz" },
        { GeneralUtil.Genre.AcidPunk, "Acid Punk" },
        { GeneralUtil.Genre.Ambient, "Ambient" },
        { GeneralUtil.Genre.Avantgarde, "Avantgarde" },
        { GeneralUtil.Genre.Bass, "Bass" },
        { GeneralUtil.Genre.BigBand, "Big Band" },
        { GeneralUtil.Genre.Bluegrass, "Bluegrass" },
        { GeneralUtil.Genre.BootyBass, "Booty Bass" },
        { GeneralUtil.Genre.Cabaret, "Cabaret" },
        { GeneralUtil.Genre.Celtic, "Celtic" },
        { GeneralUtil.Genre.ChamberMusic, "Chamber Music" },
        { GeneralUtil.Genre.Chanson, "Chanson" },
        { GeneralUtil.Genre.Chorus, "Chorus" },
        { GeneralUtil.Genre.ChristianRap, "Christian Rap" },
        { GeneralUtil.Genre.Club, "Club" },
        { GeneralUtil.Genre.Comedy, "Comedy" },
        { GeneralUtil.Genre.Cult, "Cult" },
        { GeneralUtil.Genre.DanceHall, "Dance Hall" },
        { GeneralUtil.Genre.Darkwave, "Darkwave" },
        { GeneralUtil.Genre.Dream, "Dream" },
        { GeneralUtil.Genre.DrumSolo, "Drum Solo" },
        { GeneralUtil.Genre.Duet, "Duet" },
        { GeneralUtil.Genre.EasyListening, "Easy Listening" },
        { GeneralUtil.Genre.Ethnic, "Ethnic" },
        { GeneralUtil.Genre.Eurodance, "Eurodance" },
        { GeneralUtil.Genre.EuroHouse, "Euro House" },
        { GeneralUtil.Genre.EuroTechno, "Euro Techno" },
        { GeneralUtil.Genre.FastFusion, "Fast Fusion" },
        { GeneralUtil.Genre.Folklore, "Folklore" },
        { GeneralUtil.Genre.Freestyle, "Freestyle" },
        { GeneralUtil.Genre.Game, "Game" },
        { GeneralUtil.Genre.Gangsta, "Gangsta" },
        { GeneralUtil.Genre.Gothic, "Gothic" },
        { GeneralUtil.Genre.GothicRock, "Gothic Rock" },
        { GeneralUtil.Genre.House, "House" },
        { GeneralUtil.Genre.Humour, "Humour" },
        { GeneralUtil.Genre.InstrumentalPop, "Instrumental Pop" },
        { GeneralUtil.Genre.InstrumentalRock, "Instrumental Rock" },
        { GeneralUtil.Genre.JazzFunk, "Jazz Funk" },
        { GeneralUtil.Genre.Jungle, "Jungle" },
        { GeneralUtil.Genre.LoFi, "Lo-Fi" },
        { GeneralUtil.Genre.Meditative, "Meditative" },
        { GeneralUtil.Genre.Musical, "Musical" },
        { GeneralUtil.Genre.NationalFolk, "National Folk" },
        { GeneralUtil.Genre.NativeAmerican, "Native-American" },
        { GeneralUtil.Genre.Noise, "Noise" },
        { GeneralUtil.Genre.Opera, "Opera" },
        { GeneralUtil.Genre.Polka, "Polka" },
        { GeneralUtil.Genre.PopFolk, "Pop-Folk" },
        { GeneralUtil.Genre.PopFunk, "Pop-Funk" },
        { GeneralUtil.Genre.PowerBallad, "Power Ballad" },
        { GeneralUtil.Genre.Pranks, "Pranks" },
        { GeneralUtil.Genre.Primus, "Primus" },
        { GeneralUtil.Genre.PsychedelicRock, "Psychedelic Rock" },
        { GeneralUtil.Genre.Rave, "Rave" },
        { GeneralUtil.Genre.Retro, "Retro" },
        { GeneralUtil.Genre.Revival, "Revival" },
        { GeneralUtil.Genre.RhythmicSoul, "Rhythmic Soul" },
        { GeneralUtil.Genre.Samba, "Samba" },
        { GeneralUtil.Genre.Satire, "Satire" },
        { GeneralUtil.Genre.Showtunes, "Showtunes" },
        { GeneralUtil.Genre.SlowJam, "Slow-Jam" },
        { GeneralUtil.Genre.SlowRock, "Slow Rock" },
        { GeneralUtil.Genre.Sonata, "Sonata" },
        { GeneralUtil.Genre.SoundClip, "Sound Clip" },
        { GeneralUtil.Genre.Space, "Space" },
        { GeneralUtil.Genre.Speech, "Speech" },
        { GeneralUtil.Genre.SymphonicRock, "Symphonic Rock" },
        { GeneralUtil.Genre.Symphony, "Symphony" },
        { GeneralUtil.Genre.Tango, "Tango" },
        { GeneralUtil.Genre.TechnoIndustrial, "Techno-Industrial" },
        { GeneralUtil.Genre.Top40, "Top 40" },
        { GeneralUtil.Genre.Trailer, "Trailer" },
        { GeneralUtil.Genre.Trance, "Trance" },
        { GeneralUtil.Genre.Tribal, "Tribal" },
        { GeneralUtil.Genre.TripHop, "Trip-Hop" },
        { GeneralUtil.Genre.Vocal, "Vocal" }
    };

    public static string FUSE_Web_ID = "YOUR_FUSE_WEB_ID";
    public static string FUSE_Updates_And_Help_Links = "http://support.example/TSL/FuseHelp_VersionLinks.cfg";
}
