using System;
using System.Linq;
using System.Runtime.Serialization;


namespace Jalvavik.Fuse.PresetLib {
    [DataContract]
    public enum DefaultPedalStates 
    {
        // :IMPORTANT: use this order... really. 

        [EnumMember]
        VolumeMode		= 0,
        [EnumMember]
        GenericMode     = 1,
    };

    [DataContract]
    public enum ExpVolumeSwitchRevertParameter 
    {
        // :IMPORTANT: use this order... really. 

        [EnumMember]
        No   = 0,
        [EnumMember]
        Yes  = 1,

    };

    [DataContract]
    public enum ExpressionPedalDefaultBehavior {
        // :IMPORTANT: use this order... really. 

        [EnumMember]
        VolumeMode      = 0,
        [EnumMember]
        ExpressionMode  = 1
    }

    [DataContract]
    public enum ExpressionPedalExpressionModeBehavior
    {
        // :IMPORTANT: use this order... really. 

        [EnumMember]
        Off			 = 0,
        [EnumMember]
        AmpParameter = 1,
        [EnumMember]
        StompBoxParameter = 2,
        [EnumMember]
        ModulationParameter = 3,
        [EnumMember]
        DelayParameter = 4,
        [EnumMember]
        ReverbParameter = 5,
        [EnumMember]
        Volume = 6
    };

    [DataContract]
    public enum ExpressionPedalMode {
        [EnumMember]
        Capture		= 0,// Capture mode effects the amp's stomp and mod stored on the amp/app.
        [EnumMember]
        Live		= 1,	// Live mode effects will be seen on the pedal page.
        [EnumMember]
        Volume		= 2	// The pedal works as a volume pedal.
    }

    [DataContract]
    public enum ExpressionPedalVolumeModeBehavior
    {
        // :IMPORTANT: use this order... really. 

        [EnumMember]
        Off		 = 0,
        [EnumMember]
        Volume   = 1,
    };

    [DataContract]
    public enum FxModulePosition {
        [EnumMember]
        PrePreamp = 0,
        [EnumMember]
        PostPreamp,
        /// <summary>
        /// Count of positions (2); keep it last so it stays equal to the count. Unlike the other
        /// counts here it has EnumMember, so it can be serialized.
        /// </summary>
        [EnumMember]
        NUM_FX_MODULE_POS
    };

    /// <summary>
    /// Amp is value 0, so an unset MediaLocation reads as Amp.
    /// </summary>
    [DataContract]
    public enum MediaLocation
    {
        /// Sound is from a preset on the amp
        [EnumMember]
        Amp,

        /// Sound is from a preset on an SD card that is inserted in
        /// the amp.

        [EnumMember]
        SDCard,

        /// Sound is on the user's personal computer (that is not in an amp). Once this
        /// sound has been accesses it is changed to Download.

        [EnumMember]
        PC,

        /// Sound is has been downloaded to Amp App or to a custom user file
        /// on attached SD card or a custom file on the user's personal computer.

        [EnumMember]
        Download,

        /// Sound is available online but has not been downloaded.

        [EnumMember]
        Web
    };

    [DataContract]
    public enum ModuleDbType
    {
        [EnumMember]
        eHidAmpType     = 0x02,     
        [EnumMember]
        eHidStompType   = 0x03,     
        [EnumMember]
        eHidModType     = 0x04, 
        [EnumMember]
        eHidDlyType     = 0x05, 
        [EnumMember]
        eHidRvbType     = 0x06, 
        [EnumMember]
        eHidFxLoopType   = 0x0F,         
        [EnumMember]
        eHidAllRestore  = 0xFD,         
        [EnumMember]
        eHidAllFxType   = 0xFE,         
        /// <summary>
        /// 255 is 0xFF, one above eHidAllFxType.
        /// </summary>
        [EnumMember]
        eHidWholePresetType = 255,
        /// <summary>
        /// Obsolete with error set makes any use in source a compile error. The value 0 can still
        /// arrive as the default of an unset field or through a cast.
        /// </summary>
        [Obsolete("This is an invalid enum value", true)]
        [EnumMember]
        eInvalid        = 0x00,     
        /// <summary>
        /// 0x100 is one past the largest byte value, so every type code fits below it.
        /// </summary>
        [EnumMember]
        NUM_MODULE_DB_TYPES = 0x100
    };

    [DataContract]
    public enum BandAudMixType
    {
        [EnumMember]
        eSTEREO_AUD,
        [EnumMember]
        eLEFT_RIGHT_MIX_AUD,
        [EnumMember]
        eCENTER_CANCEL_AUD,
        /// <summary>
        /// Count of mix options (3). It has no EnumMember, so DataContractSerializer throws if
        /// asked to write it.
        /// </summary>
        NUM_AUDMIX_OPTIONS
    };

    [DataContract]
    public enum BandRepeatType
    {
        /// Sample plays once and then stops
        [EnumMember]
        eONCE,
        /// Sample plays repeatedly until user taps repeat button to turn it off
        [EnumMember]
        eLOOP,
        /// <summary>
        /// Count of repeat options (2); not serializable, as it has no EnumMember.
        /// </summary>
        NUM_REPEAT_OPTIONS
    }

    [DataContract]
    public enum BandTypeOptions
    {
        /// Sample is a audio file
        [EnumMember]
        eMP3WAV,
        /// Sample is a MIDI file
        [EnumMember]
        eMIDI,
        /// <summary>
        /// Count of band types (2); not serializable, as it has no EnumMember.
        /// </summary>
        NUM_BANDTYPE_OPTIONS
    }

    [DataContract]
    public enum FxDbDocFxTypes {
        [EnumMember]
        AMPLIFIER   = 0,
        [EnumMember]
        DISTORTION  = 1,
        [EnumMember]
        MODULATION  = 2,
        [EnumMember]
        DELAY       = 3,
        [EnumMember]
        REVERB      = 4,
        
        /// <summary>
        /// Count of categories (5); not serializable, as it has no EnumMember.
        /// </summary>
        MAX_CATAGORY_TYPES
    };

    [DataContract]
    public enum PedalOverrideStates
    {
        // :IMPORTANT: use this order... really. 

        [EnumMember]
        Override		= 0,
        [EnumMember]
        DontOverride	= 1
    };


    /// <summary>A delegate with no arguments, returning void</summary>
    public delegate void WholePresetChangedEventHandler();
}
