using System;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.GeneralUtil
{
	/// <summary>
	/// Numeric range types run from 0 to 20 and list types from 128, so the values 21 to 127 are
	/// unused.
	/// </summary>
	[DataContract]
	public enum ParamTypes
	{
		[EnumMember] eFxParmTypeNumericsRsvd = 0,		// Numeric Range Parameters
		[EnumMember] eFxParmTypePercent,			// 0 - 100
		[EnumMember] eFxParmTypeDelayTime,			// 0 - 2400 AAD
		[EnumMember] eFxParmTypeDelayTimePwExt,		// 0 - 2400 mS for PW-Extended delay
		[EnumMember] eFxParmTypeCmpRatio,			// 0 - 1:1 to 1000:1
		[EnumMember] eFxParmTypeFreq0810LFO,		// 0.08 Hz to 10 Hz
		[EnumMember] eFxParmTypeDelayTimeMinMaxFull,	// 60mS to 2400mS - 0mS/3Secs/WithEdgeGuard for PW-Ex Delay Heads 1,2,3
		[EnumMember] eFxParmTypeDelayTimeMinMaxHalf,	// 30mS to 1200mS - 0mS/1.5Secs/WithEdgeGuard for PW-Ex Delay Heads 1,2,3
		[EnumMember] eFxParmTypeDelayTimeMinMaxThird,	// 20mS to 800mS - 0mS/1.0Secs/WithEdgeGuard for PW-Ex Delay Heads 1,2,3
		[EnumMember] eFxParmTypeDelayTimeMinMaxFullT30,	// 60mS to 30Secs - 0mS/30Secs/WithEdgeGuard for PW-Ex Delay Heads 1,2,3
		[EnumMember] eFxParmTypeDelayTimeMinMaxHalfT30,	// 30mS to 15Secs - 0mS/15Secs/WithEdgeGuard for PW-Ex Delay Heads 1,2,3
		[EnumMember] eFxParmTypeDelayTimeMinMaxThirdT30,	// 20mS to 10Secs - 0mS/10Secs/WithEdgeGuard for PW-Ex Delay Heads 1,2,3
		[EnumMember] eFxParmTypePot110,			// 1 - 10 (used for Vibratone Speed)
		[EnumMember] eFxParmTypePercent5050,		// -50 - 50
		[EnumMember] eFxParmTypeRateTremolo,		// 0.9 - 26
		[EnumMember] eFxParmTypeRateVibratone,		// 0.9 - 10.8
		[EnumMember] eFxParmTypeFreq0810LFOLinear,	// 0.08 Hz to 10 Hz, Linear Scale
		[EnumMember] eFxParmTypeValBlend,			// 0 - 100%
		[EnumMember] eFxParmTypePercentPos100100,	// 0 - 100
		[EnumMember] eFxParmTypePitch2Down2Up,		// Pitch Shift 2 Below to 2 Above
		[EnumMember] eFxParmTypePitch1Down2Up,		// Pitch Shift  1 Below to 2 Above
		/// <summary>
		/// The explicit 128 restarts the numbering. Members below are numbered by position, so
		/// inserting one shifts every later value.
		/// </summary>
		[EnumMember] eFxParmTypeEnumsBegin = 128,		// Enum Parameters
		[EnumMember] eFxParmTypeOffOn,				// Off, On
		[EnumMember] eFxParmTypeLfoPhase,			// 0, 90, 180, 270
		[EnumMember] eFxParmTypeTimbre,				// Dark, Bright
		[EnumMember] eFxParmTypeLowHigh,			// Low, High
		[EnumMember] eFxParmTypeAmpGDECII,			// Amp Green, Brit Red, Rock Orange, Mod Blue, Vin Brown, AC Yellow
		[EnumMember] eFxParmTypeGateThresh,			// Off, -24 to -72 dB
		[EnumMember] eFxParmTypePrePostDist,		// Pre, Post Distortion
		[EnumMember] eFxParmTypeFullDlyMsTime,		// PW-Ex Delay Head 1, 60-2400mS Min/Max Values
		[EnumMember] eFxParmTypeHalfDlyMsTime,		// PW-Ex Delay Head 2, 30-1200mS Min/Max Values
		[EnumMember] eFxParmTypeThirdDlyMsTime,		// PW-Ex Delay Head 3, 20-800mS Min/Max Values
		[EnumMember] eFxParmTypeMultiTapMode,		// MT-Mono, MT-Stereo, Ping-Pong
		[EnumMember] eFxParmTypeLfoShape,			// Sine, Triangle, Square
		[EnumMember] eFxParmTypeInteger4,			// 0 - 4 Integer
		[EnumMember] eFxParmTypeCabSim,				// None, CabSim, 60WN3 B Cab, 60WN3 B Amp, GDECII, Pedalboard, Ultra12
		[EnumMember] eFxParmTypeSag,				// None, Chord 1, Chord 2
		[EnumMember] eFxParmTypeLowMax,				// Low, Medium, High, Max
		[EnumMember] eFxParmTypeMicSim,				// Mic1, Mic2, Mic3, Mic4
		[EnumMember] eFxParmTypeLowMaxNoOff,		// Low, Medium, High, Max
		[EnumMember] eFxParmTypeCabSimBronco,		// None, CabSim, 60WN3 B Cab, 60WN3 B Amp, GDECII, Pedalboard, Ultra12, Bronco B
		[EnumMember] eFxParmTypeLowUltra12,			// Low, Ultra12
		[EnumMember] eFxParmTypeFilterType,			// LP (Low Pass), HP (High Pass), BP (Band Pass), Notch
		[EnumMember] eFxParmTypeWahMode,			// Single, Continuous, Tap
		[EnumMember] eFxParmTypeAcVocPrefilter,		// Instrument, Mic, Percussion
		[EnumMember] eFxParmTypeDiatonicPitchShift,	// UpFifth (Up a Fifth), DownOctave, UpOctave
		[EnumMember] eFxParmTypeKey,				// Key C, Key C#, Key D, Key D#, Key E, Key F, Key F#, Key G, Key G#, Key A, Key A#, Key B
		[EnumMember] eFxParmTypeDiatonicPitchShiftScale,	// MajUp4, MinUp2, Maj, Min, MajDown2, MajDown4
		[EnumMember] eFxParmTypePrePost,			// PreDly (Pre-Delay), PstDly (Post-Delay)
		/// <summary>
		/// This is 156, one past the last type and not a count of the 49 members. It has no
		/// EnumMember, so DataContract serialisation cannot write it.
		/// </summary>
		NUM_FX_PARM_TYPES
	};

	/// <summary>
	/// Values are numbered by position from 0. MAX_PEDAL_COLORS is 16, the number of colours.
	/// </summary>
	[DataContract]
	public enum PedalColors
	{
		[EnumMember] aquamarine = 0,		// aquamarine
		[EnumMember] dark_blue,			// dark blue
		[EnumMember] dark_green,			// dark green
		[EnumMember] dark_grey,			// dark grey
		[EnumMember] dark_purple,		// dark purple
		[EnumMember] dark_red,			// dark vintage red-orangish
		[EnumMember] light_grey,			// light grey
		[EnumMember] light_purple,			// light purple (violet) 
		[EnumMember] lime_green,			// light green - previously classic gold (Klon) but image had to be updated
		[EnumMember] med_blue,			// medium blue
		[EnumMember] orange,				// lighter orange - previously vintage yellow (Tone Bender) but image had to be updated
		[EnumMember] Redorange,			// darker orange - previously vintage orange (Fuzz Face) but image had to be updated
		[EnumMember] rose_red,			// crimson red - previously black (Compressor) but image had to be updated
		[EnumMember] violet,				// medium violet blue
		[EnumMember] yellow,				// bright yellow
		[EnumMember] yelloworange,	// lightest orange
		[EnumMember] MAX_PEDAL_COLORS
	};

	/// <summary>
	/// Values are explicit, so reordering the members keeps each button's number.
	/// </summary>
	[DataContract]
	public enum PhraseSamplerButton
	{
		[EnumMember] StartStopMedia = 0,
		[EnumMember] Play = 1,
		[EnumMember] Record = 2,
		[EnumMember] Overdub = 3
	};

	[DataContract]
	public enum PhraseSamplerState
	{
		[EnumMember] Stopped = 0,
		[EnumMember] Playing = 1,
		[EnumMember] Recording = 2,
		[EnumMember] Overdubbing = 3,
		/// <summary>
		/// States 4 to 6 pair the running state with a pending one.
		/// </summary>
		[EnumMember] PlayingWithOverdubPending = 4,
		[EnumMember] OverdubbingWithPlayPending = 5,
		[EnumMember] OverdubbingWithStopPending = 6
	};

	[DataContract]
	public enum PresetDataType
	{
		/// <summary>
		/// Values are explicit, from 0 to 14.
		/// </summary>
		[EnumMember] Complete = 0,
		[EnumMember] Change = 1,
		[EnumMember] Save = 2,
		[EnumMember] SaveName = 3,
		[EnumMember] Name = 4,
		[EnumMember] Amp = 5,
		[EnumMember] Stomp = 6,
		[EnumMember] Mod = 7,
		[EnumMember] Delay = 8,
		[EnumMember] Reverb = 9,
		[EnumMember] ExpPedal = 10,
		[EnumMember] System = 11,
		[EnumMember] AmpCompressor = 12,
		[EnumMember] UsbAudio = 13,
		[EnumMember] DataFxLoop = 14
	};

    /// <summary>
    /// Numbering starts at A, not C: C is 3 and GSharp is 11. InvalidNote is 12, just past the
    /// twelve notes.
    /// </summary>
    [DataContract]
    public enum Tone
    {
    	[EnumMember] A = 0,
    	[EnumMember] ASharp,
    	[EnumMember] B,
    	[EnumMember] C,
    	[EnumMember] CSharp,
    	[EnumMember] D,
    	[EnumMember] DSharp,
    	[EnumMember] E,
    	[EnumMember] F,
    	[EnumMember] FSharp,
    	[EnumMember] G,
    	[EnumMember] GSharp,
    	[EnumMember] InvalidNote
    };

    [DataContract]
    public enum Genre
    {
        /// <summary>
        /// None is -1 so that Acoustic starts at 0. Every later value comes from its position, and
        /// the list is alphabetical only up to Techno, so new genres can only be added at the end.
        /// </summary>
        [EnumMember] None = -1,
        [EnumMember] Acoustic = 0,
        [EnumMember] Alternative,
        [EnumMember] AlternativeRock,
        [EnumMember] Americana,
        [EnumMember] Ballad,
        [EnumMember] Bebop,
        [EnumMember] Blues,
        [EnumMember] Classical,
        [EnumMember] ClassicRock,
        [EnumMember] Country,
        [EnumMember] Dance,
        [EnumMember] DeathMetal,
        [EnumMember] Disco,
        [EnumMember] Electronic,
        [EnumMember] Folk,
        [EnumMember] FolkRock,
        [EnumMember] Funk,
        [EnumMember] Fusion,
        [EnumMember] Gospel,
        [EnumMember] Grunge,
        [EnumMember] HardRock,
        [EnumMember] HipHop,
        [EnumMember] Indie,
        [EnumMember] Industrial,
        [EnumMember] Instrumental,
        [EnumMember] Jazz,
        [EnumMember] Latin,
        [EnumMember] Metal,
        [EnumMember] NewAge,
        [EnumMember] NewWave,
        [EnumMember] Oldies,
        [EnumMember] Other,
        [EnumMember] Pop,
        [EnumMember] ProgressiveRock,
        [EnumMember] Psychedelic,
        [EnumMember] Punk,
        [EnumMember] PunkRock,
        [EnumMember] Rap,
        [EnumMember] Reggae,
        [EnumMember] RnB,
        [EnumMember] Rock,
        [EnumMember] Rockabilly,
        [EnumMember] RockAndRoll,
        [EnumMember] Ska,
        [EnumMember] Soul,
        [EnumMember] Soundtrack,
        [EnumMember] SouthernRock,
        [EnumMember] Swing,
        [EnumMember] Techno,
        [EnumMember] ACapella,
        [EnumMember] Acid,
        [EnumMember] AcidJazz,
        [EnumMember] AcidPunk,
        [EnumMember] Ambient,
        [EnumMember] Avantgarde,
        [EnumMember] Bass,
        [EnumMember] BigBand,
        [EnumMember] Bluegrass,
        [EnumMember] BootyBass,
        [EnumMember] Cabaret,
        [EnumMember] Celtic,
        [EnumMember] ChamberMusic,
        [EnumMember] Chanson,
        [EnumMember] Chorus,
        [EnumMember] ChristianRap,
        [EnumMember] Club,
        [EnumMember] Comedy,
        [EnumMember] Cult,
        [EnumMember] DanceHall,
        [EnumMember] Darkwave,
        [EnumMember] Dream,
        [EnumMember] DrumSolo,
        [EnumMember] Duet,
        [EnumMember] EasyListening,
        [EnumMember] Ethnic,
        [EnumMember] Eurodance,
        [EnumMember] EuroHouse,
        [EnumMember] EuroTechno,
        [EnumMember] FastFusion,
        [EnumMember] Folklore,
        [EnumMember] Freestyle,
        [EnumMember] Game,
        [EnumMember] Gangsta,
        [EnumMember] Gothic,
        [EnumMember] GothicRock,
        [EnumMember] House,
        [EnumMember] Humour,
        [EnumMember] InstrumentalPop,
        [EnumMember] InstrumentalRock,
        [EnumMember] JazzFunk,
        [EnumMember] Jungle,
        [EnumMember] LoFi,
        [EnumMember] Meditative,
        [EnumMember] Musical,
        [EnumMember] NationalFolk,
        [EnumMember] NativeAmerican,
        [EnumMember] Noise,
        [EnumMember] Opera,
        [EnumMember] Polka,
        [EnumMember] PopFolk,
        [EnumMember] PopFunk,
        [EnumMember] PowerBallad,
        [EnumMember] Pranks,
        [EnumMember] Primus,
        [EnumMember] PsychedelicRock,
        [EnumMember] Rave,
        [EnumMember] Retro,
        [EnumMember] Revival,
        [EnumMember] RhythmicSoul,
        [EnumMember] Samba,
        [EnumMember] Satire,
        [EnumMember] Showtunes,
        [EnumMember] SlowJam,
        [EnumMember] SlowRock,
        [EnumMember] Sonata,
        [EnumMember] SoundClip,
        [EnumMember] Space,
        [EnumMember] Speech,
        [EnumMember] SymphonicRock,
        [EnumMember] Symphony,
        [EnumMember] Tango,
        [EnumMember] TechnoIndustrial,
        [EnumMember] Top40,
        [EnumMember] Trailer,
        [EnumMember] Trance,
        [EnumMember] Tribal,
        [EnumMember] TripHop,
        [EnumMember] Vocal
    };

    [DataContract]
    public enum BootModeEntryMethod
    {
        /// <summary>
        /// None is 0; the four entry methods follow as 1 to 4.
        /// </summary>
        [EnumMember] None = 0,
        [EnumMember] TurnOnWhilePressingSave,
        [EnumMember] TurnOnWhilePressingDataWheel,
        [EnumMember] TurnOnWhilePressingTap,
        [EnumMember] HidCommand
    };

    /// <summary>
    /// Only FSR_NONE has a name; any other byte cast to this type is still a valid value, just an
    /// unnamed one.
    /// </summary>
    [DataContract]
    public enum FSRVersionEnum : byte
    {
        [EnumMember] FSR_NONE = 0
    };

    [DataContract]
    public enum AmpSlotIndicatorType
    {
        [EnumMember] TYPE_NONE = 0,
        [EnumMember] TYPE_Color,
        [EnumMember] TYPE_Alphabet
    };

    /// <summary>
    /// Byte values from User = 0 to eFILE_LOCATION_FUSE = 9 come from position.
    /// </summary>
    [DataContract]
    public enum FileLocations : byte
    {
        [EnumMember] User = 0,
        [EnumMember] Phrase,
        [EnumMember] Midi,
        [EnumMember] Firmware,
        [EnumMember] UserSD,
        [EnumMember] PhraseSD,
        [EnumMember] MidiSD,
        [EnumMember] Presets,
        [EnumMember] eFILE_LOCATION_INTERNAL,
        [EnumMember] eFILE_LOCATION_FUSE
    };

    /// <summary>What a preset packet is for: byte 3 of the preset data packets.</summary>
    [DataContract]
    public enum ControlID : byte
    {
        [EnumMember] Nil = 0,
        [EnumMember] GENERIC_1X = 1,
        [EnumMember] EffectsKnob1 = 2,
        [EnumMember] EffectsKnob2 = 3,
        [EnumMember] FixedFX = 4,
        [EnumMember] Gain = 5,
        [EnumMember] PedalAssignments = 6,
        [EnumMember] PresetKnob1 = 7,
        [EnumMember] PresetKnob2 = 8,
        [EnumMember] TapTempo = 9,
        /// <summary>
        /// UnknownID is 0xFF, outside the 0 to 9 range of the named controls.
        /// </summary>
        [EnumMember] UnknownID = 0xFF
    };

    /// <summary>The knob an effect preset belongs to, read from the ControlID byte of its packets.</summary>
    [DataContract]
    public enum KnobPosition : byte
    {
        /// <summary>
        /// Each knob takes the value of a ControlID byte, so a byte casts straight to a knob.
        /// </summary>
        [EnumMember] None = ControlID.Nil,
        [EnumMember] KStart = ControlID.PresetKnob1,
        /// <summary>
        /// KAction and Volume are both PresetKnob2 (8), so byte 8 cannot tell them apart and
        /// ToString may give either name.
        /// </summary>
        [EnumMember] KAction = ControlID.PresetKnob2,
        [EnumMember] One = ControlID.EffectsKnob1,
        [EnumMember] Two = ControlID.EffectsKnob2,
        /// <summary>
        /// KNOB_2 is TapTempo (9), while Two is EffectsKnob2 (3).
        /// </summary>
        [EnumMember] KNOB_2 = ControlID.TapTempo,
        [EnumMember] Volume = ControlID.PresetKnob2
    };

    /// <summary>The device mode byte of HID_CMD_CHANGE_DEVICE_MODE, as the amp sends it.</summary>
    [DataContract]
    public enum DeviceModeEnum : byte
    {
    };

    /// <summary>The drive type byte of HID_CMD_DRIVE_STATUS, as the amp sends it.</summary>
    [DataContract]
    public enum DeviceDriveType : byte
    {
    };

    /// <summary>Status byte of a handshake.</summary>
    public enum HIDResponseStatus : byte
    {
        OK = 0,
        /// <summary>
        /// Status values 1 to 3 have no name here; only 0 and 4 do.
        /// </summary>
        Failed = 4
    };

    /// <summary>Byte 3 of a backup / restore packet.</summary>
    public enum BackupRestoreOperation : byte
    {
        /// <summary>
        /// Start is 0 and the rest follow by position up to OperationComplete = 8, so the member
        /// order fixes the byte on the wire.
        /// </summary>
        Start = 0,
        Clear,
        Reset,
        Backup,
        Restore,
        RestoreComplete,
        End,
        FactoryRestore,
        OperationComplete
    };
}
