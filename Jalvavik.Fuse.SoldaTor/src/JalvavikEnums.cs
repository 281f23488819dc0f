/*
 * Declares the enums for button states, amp and effect parameter choices, musical keys and local
 * folder kinds. Members carry no explicit values beyond a few zero starts, so each one takes its
 * position from 0. Inserting or reordering members shifts every later number that casts or saved
 * settings rely on.
 */
namespace Jalvavik.Fuse.SoldaTor
{
	public enum ButtonImageState { Up, Down, Hover };

	public enum LowHigh { eOff, eLow, eMid, eHigh, eSuper };

	public enum LowMax { eOff, eLow, eMid, eHigh, eMax };

	/// <summary>
	/// Thirteen members: eOff is 0, then three steps for each of four levels, so eLow1 is 1 and
	/// eUltra3 is 12.
	/// </summary>
	public enum LowUltra12 { eOff, eLow1, eLow2, eLow3, eMid1, eMid2, eMid3, eHigh1, eHigh2, eHigh3, eUltra1, eUltra2, eUltra3 };

	/// <summary>
	/// NUM_FXPARM_CABSIM ends the list at 13, the count of members before it, so it works as a
	/// bound rather than a choice.
	/// </summary>
	public enum CabSim
	{
		eFXPARM_CABSIM_NONE = 0,
		eFXPARM_CABSIM_57DELUXE,
		eFXPARM_CABSIM_59BASSMAN,
		eFXPARM_CABSIM_65DELUXE,
		eFXPARM_CABSIM_65PRINCETON,
		eFXPARM_CABSIM_57CHAMP,
		eFXPARM_CABSIM_JCM800,
		eFXPARM_CABSIM_AC30BLUE,
		eFXPARM_CABSIM_4X12EVH,
		eFXPARM_CABSIM_65TWIN,
		eFXPARM_CABSIM_4X12RECT,
		eFXPARM_CABSIM_2X12SUPERSONIC,
		eFXPARM_CABSIM_1X12SUPERSONIC,
		NUM_FXPARM_CABSIM
	};

	/// <summary>
	/// The digit in each name matches the member's value, so _5_8X10_0 is 5 and
	/// NUM_FXPARM_CABSIM_BRONCO is 14.
	/// </summary>
	public enum CabSimBronco
	{
		eFXPARM_CABSIM_BRONCO_0_NONE = 0,
		eFXPARM_CABSIM_BRONCO_1_1X10_0,
		eFXPARM_CABSIM_BRONCO_2_2X10_0,
		eFXPARM_CABSIM_BRONCO_3_4X10_0,
		eFXPARM_CABSIM_BRONCO_4_4X10_1,
		eFXPARM_CABSIM_BRONCO_5_8X10_0,
		eFXPARM_CABSIM_BRONCO_6_8X10_1,
		eFXPARM_CABSIM_BRONCO_7_1X12_0,
		eFXPARM_CABSIM_BRONCO_8_2X15_0,
		eFXPARM_CABSIM_BRONCO_9_4X12_0,
		eFXPARM_CABSIM_BRONCO_10_1X15_0,
		eFXPARM_CABSIM_BRONCO_11_1X15_1,
		eFXPARM_CABSIM_BRONCO_12_1X18_0,
		eFXPARM_CABSIM_BRONCO_13_4X10_2,
		NUM_FXPARM_CABSIM_BRONCO
	};


	/// <summary>
	/// NUM_FXPARM_MICSIM comes out as 8, one past eFXPARM_MICSIM_421.
	/// </summary>
	public enum MicSim
	{
		eFXPARM_MICSIM_NONE = 0,
		eFXPARM_MICSIM_SM57,
		eFXPARM_MICSIM_E609,
		eFXPARM_MICSIM_R121,
		eFXPARM_MICSIM_U87,
		eFXPARM_MICSIM_C414,
		eFXPARM_MICSIM_SM7,
		eFXPARM_MICSIM_421,
		NUM_FXPARM_MICSIM
	};


	public enum AmpGDECII
	{
		eTweed_Clean,
		eTweed_Drive,
		eTweed_Dirt,
		eBlackfaceCln,
		eBlackfaceDrv,
		eBlackfaceDst,
		eJazzmaster,
		eGarage_Rock,
		eGarage_Punk,
		eVery_Distorted,
		eBrit_Jangle,
		eBrit_Blues,
		eBritish_Steel,
		eModernCrunch,
		eModern_Metal,
		eModern_Shred,
		eHotRod_Grit,
		eHotRod_Lead,
		eAcou_Dred_M,
		eAcou_Jumbo,
		eAcou_Dred_R,
		eAcou_Parlor
	};


	public enum Sag
	{
		eFXPARM_SAG_LESS,
		eFXPARM_SAG_MATCH,
		eFXPARM_SAG_MORE
	};


	/// <summary>
	/// eNone sits at 7, with seven downward shifts below it; eOctPlus2 is 21.
	/// </summary>
	public enum DiatonicPitchShift
	{
		eOctMinus,
		eSevenMinus,
		eSixMinus,
		eFiveMinus,
		eFourMinus,
		eThreeMinus,
		eTwoMinus,
		eNone,
		eTwoPlus,
		eThreePlus,
		eFourPlus,
		eFivePlus,
		eSixPlus,
		eSevenPlus,
		eOctPlus,
		eNinePlus,
		eTenPlus,
		eElevenPlus,
		eTwelvePlus,
		eThirteenPlus,
		eFourteenPlus,
		eOctPlus2
	};


	public enum DiatonicPitchShiftScale
	{
    eMajor,
    eDorian,
    ePhryg,
    eLydian,
    eMixo,
    eMinor,
    eLocr,
    eHarm,
    eMelo
	};


	/// <summary>
	/// Twelve semitones, from eC at 0 to eB at 11.
	/// </summary>
	public enum Key {	eC,
	eCSharp,
	eD,
	eDSharp,
	eE,
	eF,
	eFSharp,
	eG, 
	eGSharp,
	eA, 
	eASharp,
	eB
	};


	public enum FilterType	{
		eLPF,
	eBPF,
	eHPF
		};

	public enum LFOPhase	{	eUnison,
	eQuadrature, 
	eContrary
		};

	public enum LFOShape	{	eSine,
	eTriangle};


	public enum MultiTapMode	{	eMode_1,
	eMode_2, 
	eMode_3,
	eMode_4
		};

	public enum OnOff{	eOff, eOn};

	public enum PrePost	{	ePre_Dist,	ePost_Dist};

	public enum WahMode	{eLowUp, eLowDn, eHiUp, eHiDn};

	public enum Timbre	{
		eNone,
		eFull_Body,
		eFull_Stack,
		eRazors_Edge,
		eBright_Light,
		eBass_Boost,
		eNew_Metal,
		eSuper_Bright
	};

	/// <summary>
	/// Presets, Audio, WaveMP3 and MIDI share their names with folders GlobalStrings creates; Web
	/// has no such folder there.
	/// </summary>
	public enum JalvavikLocalPaths {
		Presets,
		Web,
		Audio,
		WaveMP3,
		MIDI
	};
}
