/*
 * Describes what each supported device can do as a serializable set of feature flags, counts and
 * labels, with one prebuilt static profile per known device kind plus a fallback profile. A
 * profile's identity is its DeviceFirmwareName string. The Is predicates compare that name with
 * the matching static profile, so a deserialized copy is recognized whenever its name matches
 * exactly. Preset details are not stored here but fetched on demand from PresetCapabilities
 * through PresetProductId. Only DataMember properties are serialized; the predicates and the
 * preset lookup are recomputed from them.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.GeneralUtil
{
    /// <summary>
    /// DataContractSerializer writes only the DataMember properties, in ascending Order, and names
    /// each element after its property, so renaming a property or changing an Order value changes
    /// the serialized form. Every property has a public setter, and the static fields below are
    /// readonly only as references. A change made to a static profile through any reference is
    /// therefore seen by every user of that profile.
    /// </summary>
    [DataContract]
    public class DeviceCapabilities
    {
        /// <summary>
        /// Fallback profile whose preset product id comes from
        /// PresetCapabilities.MissingCapabilities. Apart from that id, its name, its knob count of
        /// 2 and its restore list, its values match the GDEC profile below, including phrase
        /// sampler, SD card, band tracks and single-preset backups.
        /// </summary>
        public static readonly DeviceCapabilities MissingCapabilities = new DeviceCapabilities()
        {
            HasFxSlots = false,
            HasExpressionPedal = false,
            HasPhraseSampler = true,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.None,
            HasSDCard = true,
            PresetCount = 100,
            HasBandTracks = true,
            AllowsSinglePresetBackups = true,
            PresetProductId = PresetCapabilities.MissingCapabilities.ProductId,
            RequiresBootModeFirmwareUpdate = false,
            DeviceFirmwareName = string.Empty,
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 2,
            PresetKnob1 = "",
            PresetKnob2 = "",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new string[] {string.Empty},
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Along with MissingCapabilities, the only profile with SD card, band tracks, phrase
        /// sampler and single-preset backups. These two are also the only ones with
        /// BootModeEntryMethod.None and the only ones not requiring a boot-mode firmware update.
        /// </summary>
        public static readonly DeviceCapabilities GDECCapabilities = new DeviceCapabilities()
        {
            HasFxSlots = false,
            HasExpressionPedal = false,
            HasPhraseSampler = true,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.None,
            HasSDCard = true,
            PresetCount = 100,
            HasBandTracks = true,
            AllowsSinglePresetBackups = true,
            PresetProductId = PresetCapabilities.GdecCapabilities.ProductId,
            RequiresBootModeFirmwareUpdate = false,
            DeviceFirmwareName = "G-DEC3",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "",
            PresetKnob2 = "",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "G-DEC3" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Two knobs, MOD and DLY/RVB, with 12 presets each, so 12 + 12 gives the PresetCount of
        /// 24. Its restore list names both itself and the V2 I/II profile. It shares its preset
        /// product id with several other profiles, including Mustang345V1 and MustangMini, so the
        /// preset lookup resolves the same key for all of them.
        /// </summary>
        public static readonly DeviceCapabilities Mustang12V1Capabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = true,
            PresetCount = 24,
            HasColoredPresetSlots = true,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingSave,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            PresetProductId = PresetCapabilities.MustangV1Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Mustang I/II",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 2,
            PresetKnob1 = "MOD",
            PresetKnob2 = "DLY/RVB",
            PresetCountKnob1 = 12,
            PresetCountKnob2 = 12,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = true,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Mustang I/II", "Mustang V2 I/II" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_Color
        };

        /// <summary>
        /// No knobs and 100 presets; enters boot mode via the data wheel. It sets
        /// BootModeResponseAlwaysDeviceDetect, which only the two Mustang12 and two Mustang345
        /// profiles do. Its restore list pairs it with the V2 III/IV/V name.
        /// </summary>
        public static readonly DeviceCapabilities Mustang345V1Capabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingDataWheel,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = true,
            PresetCount = 100,
            PresetProductId = PresetCapabilities.MustangV1Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Mustang III/IV/V",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "",
            PresetKnob2 = "",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = true,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Mustang III/IV/V", "Mustang V2 III/IV/V" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Declares one knob, placed in the second label and count slot (EFFECTS, 12) while the
        /// first slot stays empty at 0. The knob counts therefore add up to 12, not to the
        /// PresetCount of 24.
        /// </summary>
        public static readonly DeviceCapabilities MustangMiniCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = true,
            PresetCount = 24,
            HasColoredPresetSlots = true,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingSave,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            PresetProductId = PresetCapabilities.MustangV1Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Mustang Mini",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 1,
            PresetKnob1 = "",
            PresetKnob2 = "EFFECTS",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 12,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Mustang Mini" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_Color
        };

        /// <summary>
        /// Same flags as Mustang345V1, but with its own preset product id and no
        /// BootModeResponseAlwaysDeviceDetect. It supports dual expression pedals and an FX bypass
        /// loop, which only this profile and MustangFloorV2 do. Its restore list names only itself.
        /// </summary>
        public static readonly DeviceCapabilities MustangFloorCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingDataWheel,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = true,
            PresetCount = 100,
            PresetProductId = PresetCapabilities.MustangFloorCapabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Mustang Floor",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "",
            PresetKnob2 = "",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = true,
            SupportsFxBypassLoop = true,
            RestoreCompatibleDevs = new[] { "Mustang Floor" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Same values as Mustang12V1 except the name and the preset product id, which comes from
        /// PresetCapabilities.MustangV2Capabilities. The two profiles have identical restore lists,
        /// each naming both.
        /// </summary>
        public static readonly DeviceCapabilities Mustang12V2Capabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = true,
            PresetCount = 24,
            HasColoredPresetSlots = true,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingSave,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            PresetProductId = PresetCapabilities.MustangV2Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Mustang V2 I/II",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 2,
            PresetKnob1 = "MOD",
            PresetKnob2 = "DLY/RVB",
            PresetCountKnob1 = 12,
            PresetCountKnob2 = 12,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = true,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Mustang I/II", "Mustang V2 I/II" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_Color
        };

        /// <summary>
        /// Mirrors Mustang345V1 except for its name and its V2 preset product id; both list the
        /// same two names for restore.
        /// </summary>
        public static readonly DeviceCapabilities Mustang345V2Capabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingDataWheel,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = true,
            PresetCount = 100,
            PresetProductId = PresetCapabilities.MustangV2Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Mustang V2 III/IV/V",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "",
            PresetKnob2 = "",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = true,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Mustang III/IV/V", "Mustang V2 III/IV/V" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Mirrors MustangMiniCapabilities, including the single EFFECTS knob in the second slot,
        /// except for its name and its V2 preset product id. Its restore list names only itself,
        /// not the first Mini.
        /// </summary>
        public static readonly DeviceCapabilities MustangMiniV2Capabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = true,
            PresetCount = 24,
            HasColoredPresetSlots = true,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingSave,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            PresetProductId = PresetCapabilities.MustangV2Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Mustang Mini V2",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 1,
            PresetKnob1 = "",
            PresetKnob2 = "EFFECTS",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 12,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Mustang Mini V2" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_Color
        };

        /// <summary>
        /// Mirrors MustangFloorCapabilities except for its name and preset product id. Its restore
        /// list names both floor profiles, while the first floor profile lists only itself, so
        /// "Mustang Floor" appears here but "Mustang Floor V2" does not appear there.
        /// </summary>
        public static readonly DeviceCapabilities MustangFloorV2Capabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingDataWheel,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = true,
            PresetCount = 100,
            PresetProductId = PresetCapabilities.MustangFloorV2Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Mustang Floor V2",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "",
            PresetKnob2 = "",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = true,
            SupportsFxBypassLoop = true,
            RestoreCompatibleDevs = new[] { "Mustang Floor", "Mustang Floor V2" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Two knobs, COMP and FX, with 12 presets each for 24 in total, plus colored slots and
        /// save-button boot entry. This is the same shape as the Mustang12 profiles, but with its
        /// own preset product id and no BootModeResponseAlwaysDeviceDetect.
        /// </summary>
        public static readonly DeviceCapabilities BroncoCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = true,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = true,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingSave,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            PresetCount = 24,
            PresetProductId = PresetCapabilities.BroncoCapabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Bronco",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 2,
            PresetKnob1 = "COMP",
            PresetKnob2 = "FX",
            PresetCountKnob1 = 12,
            PresetCountKnob2 = 12,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Bronco" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_Color
        };

        /// <summary>
        /// PresetCount is 0 and CanStoreFullPresets is false, yet PresetKnobCount is 2, with counts
        /// 16 and 15 under VOICE and FX. Here the knob counts (16 + 15 = 31) do not sum to
        /// PresetCount. It has an expression pedal and FX slots, and enters boot mode via tap, as
        /// PassportMini does.
        /// </summary>
        public static readonly DeviceCapabilities SuperchampCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = true,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingTap,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = true,
            PresetCount = 0,
            PresetProductId = PresetCapabilities.SuperChampCapabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "SuperChampX2",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 2,
            PresetKnob1 = "VOICE",
            PresetKnob2 = "FX",
            PresetCountKnob1 = 16, // This is really not a knob
            PresetCountKnob2 = 15, // This is really not a knob
            CanStoreFullPresets = false,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "SuperChampX2" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// PresetCount 0 and no full-preset storage, like the SuperChamp, USB and Acoustic
        /// profiles; those five are exactly the profiles with PresetCount 0. VOICE and FX labels
        /// are set while PresetKnobCount is 0, so labels alone do not indicate knobs. It borrows
        /// the Mustang V1 preset product id.
        /// </summary>
        public static readonly DeviceCapabilities AcoustasonicCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingSave,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            PresetCount = 0,
            PresetProductId = PresetCapabilities.MustangV1Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Acoustasonic",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "VOICE",
            PresetKnob2 = "FX",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = false,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Acoustasonic" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// One of two profiles that enter boot mode by HidCommand instead of a key held at
        /// power-on, the other being UsbGuitarExternalCapabilities. It keeps the VOICE and FX
        /// labels with zero knobs and zero counts.
        /// </summary>
        public static readonly DeviceCapabilities UsbGuitarCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.HidCommand,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            PresetCount = 0,
            PresetProductId = PresetCapabilities.MustangV1Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "USB Guitar",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "VOICE",
            PresetKnob2 = "FX",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = false,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "USB Guitar" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Identical to UsbGuitarCapabilities except for DeviceFirmwareName and the matching
        /// single-entry restore list.
        /// </summary>
        public static readonly DeviceCapabilities UsbGuitarExternalCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.HidCommand,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            PresetCount = 0,
            PresetProductId = PresetCapabilities.MustangV1Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Jalvavik USB Audio Device",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "VOICE",
            PresetKnob2 = "FX",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = false,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Jalvavik USB Audio Device" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Same as AcoustasonicCapabilities except for its name, its restore list and its empty
        /// knob labels.
        /// </summary>
        public static readonly DeviceCapabilities AcousticCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            HasColoredPresetSlots = false,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingSave,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            PresetCount = 0,
            PresetProductId = PresetCapabilities.MustangV1Capabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Jalvavik Acoustic",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 0,
            PresetKnob1 = "",
            PresetKnob2 = "",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 0,
            CanStoreFullPresets = false,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Jalvavik Acoustic" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_NONE
        };

        /// <summary>
        /// Shares the one-knob layout of the Mini profiles (EFFECTS in the second slot, 12 presets,
        /// PresetCount 24). It is the only profile with AmpSlotIndicatorType.TYPE_Alphabet, so
        /// colored preset slots do not always mean TYPE_Color.
        /// </summary>
        public static readonly DeviceCapabilities PassportMiniCapabilities = new DeviceCapabilities()
        {
            HasBandTracks = false,
            HasFxSlots = true,
            PresetCount = 24,
            HasColoredPresetSlots = true,
            BootModeEntryMethod = BootModeEntryMethod.TurnOnWhilePressingTap,
            AllowsSinglePresetBackups = false,
            HasExpressionPedal = false,
            HasPhraseSampler = false,
            HasSDCard = false,
            PresetProductId = PresetCapabilities.PassportMiniCapabilities.ProductId,
            RequiresBootModeFirmwareUpdate = true,
            DeviceFirmwareName = "Passport Mini",
            FSRVersion = FSRVersionEnum.FSR_NONE,
            PresetKnobCount = 1,
            PresetKnob1 = "",
            PresetKnob2 = "EFFECTS",
            PresetCountKnob1 = 0,
            PresetCountKnob2 = 12,
            CanStoreFullPresets = true,
            BootModeResponseAlwaysDeviceDetect = false,
            SupportsDualExpressionPedals = false,
            SupportsFxBypassLoop = false,
            RestoreCompatibleDevs = new[] { "Passport Mini" },
            AmpSlotType = AmpSlotIndicatorType.TYPE_Alphabet
        };

        /// <summary>
        /// Nothing is stored on this object. The name is set on whatever object LookupByProductId
        /// returns for the current PresetProductId, through the PresetCapabilities property.
        /// </summary>
        public void SetDeviceNameForPreset(string Name)
        {
            PresetCapabilities.DeviceName = Name;
        }

        /// <summary>
        /// Each single-version predicate compares DeviceFirmwareName with one static profile's name
        /// using ordinary string equality, which is ordinal and case-sensitive. A name differing
        /// only in case or spacing gives false. No two static profiles share a name, so each of
        /// these predicates matches at most one of them.
        /// </summary>
        public bool IsGdec
        {
            get { return DeviceFirmwareName == GDECCapabilities.DeviceFirmwareName; }
        }

        public bool IsMustang12V1
        {
            get { return DeviceFirmwareName == Mustang12V1Capabilities.DeviceFirmwareName; }
        }

        public bool IsMustang12V2
        {
            get { return DeviceFirmwareName == Mustang12V2Capabilities.DeviceFirmwareName; }
        }

        /// <summary>
        /// True for either the V1 or the V2 name; IsMustang12V1 and IsMustang12V2 tell the two
        /// apart.
        /// </summary>
        public bool IsMustang12
        {
            get { return IsMustang12V1 || IsMustang12V2; }
        }

        public bool IsMustang345V1
        {
            get { return DeviceFirmwareName == Mustang345V1Capabilities.DeviceFirmwareName; }
        }

        public bool IsMustang345V2
        {
            get { return DeviceFirmwareName == Mustang345V2Capabilities.DeviceFirmwareName; }
        }

        /// <summary>
        /// Same V1-or-V2 pattern as IsMustang12, for the III/IV/V names.
        /// </summary>
        public bool IsMustang345
        {
            get { return IsMustang345V1 || IsMustang345V2; }
        }

        /// <summary>
        /// True for "Mustang Mini" or "Mustang Mini V2" only. PassportMini is not included, even
        /// though it has the same knob layout.
        /// </summary>
        public bool IsMustangMini
        {
            get { return IsMustangMiniV1 || IsMustangMiniV2; }
        }

        public bool IsMustangMiniV1
        {
            get { return DeviceFirmwareName == MustangMiniCapabilities.DeviceFirmwareName; }
        }

        public bool IsMustangMiniV2
        {
            get { return DeviceFirmwareName == MustangMiniV2Capabilities.DeviceFirmwareName; }
        }

        /// <summary>
        /// True for "Mustang Floor" or "Mustang Floor V2", the two profiles carrying the dual pedal
        /// and bypass loop flags.
        /// </summary>
        public bool IsMustangFloor
        {
            get { return IsMustangFloorV1 || IsMustangFloorV2; }
        }

        public bool IsMustangFloorV1
        {
            get { return DeviceFirmwareName == MustangFloorCapabilities.DeviceFirmwareName; }
        }

        public bool IsMustangFloorV2
        {
            get { return DeviceFirmwareName == MustangFloorV2Capabilities.DeviceFirmwareName; }
        }

        public bool IsBronco
        {
            get { return DeviceFirmwareName == BroncoCapabilities.DeviceFirmwareName; }
        }

        public bool IsSuperchamp
        {
            get { return DeviceFirmwareName == SuperchampCapabilities.DeviceFirmwareName; }
        }

        public bool IsAcoustasonic
        {
            get { return DeviceFirmwareName == AcoustasonicCapabilities.DeviceFirmwareName; }
        }

        public bool IsPassportMini
        {
            get { return DeviceFirmwareName == PassportMiniCapabilities.DeviceFirmwareName; }
        }

        [DataMember(Order = 1)]
        public bool HasPhraseSampler { get; set; }

        [DataMember(Order = 2)]
        public bool HasSDCard { get; set; }

        [DataMember(Order = 3)]
        public bool HasFxSlots { get; set; }

        [DataMember(Order = 4)]
        public bool HasBandTracks { get; set; }

        /// <summary>
        /// Serialized in place of the preset capabilities themselves. Several profiles share the
        /// Mustang V1 value, so this id does not identify a device on its own.
        /// </summary>
        [DataMember(Order = 5)]
        public int PresetProductId { get; set; }

        /// <summary>
        /// Not a DataMember, so it is never serialized or cached. Each get calls LookupByProductId
        /// with the current PresetProductId, so changing that id changes what this returns.
        /// </summary>
        public PresetCapabilities PresetCapabilities
        {
            get { return PresetCapabilities.LookupByProductId(PresetProductId); }
        }

        [DataMember(Order = 6)]
        public bool RequiresBootModeFirmwareUpdate { get; set; }

        /// <summary>
        /// Among the static profiles this is 0 for the five that cannot store full presets, and 24
        /// or 100 otherwise.
        /// </summary>
        [DataMember(Order = 7)]
        public int PresetCount { get; set; }

        [DataMember(Order = 8)]
        public bool HasExpressionPedal { get; set; }

        /// <summary>
        /// Serves as a profile's identity: every Is predicate and every RestoreCompatibleDevs entry
        /// refers to profiles by this exact string.
        /// </summary>
        [DataMember(Order = 9)]
        public string DeviceFirmwareName { get; set; }

        [DataMember(Order = 10)]
        public bool AllowsSinglePresetBackups { get; set; }

        /// <summary>
        /// Among the static profiles: None for the fallback and GDEC, HidCommand for the two USB
        /// profiles, and save, data wheel or tap at power-on for the rest.
        /// </summary>
        [DataMember(Order = 11)]
        public BootModeEntryMethod BootModeEntryMethod { get; set; }

        [DataMember(Order = 12)]
        public bool HasColoredPresetSlots { get; set; }

        [DataMember(Order = 13)]
        public FSRVersionEnum FSRVersion { get; set; }

        /// <summary>
        /// Label slots for up to two knobs. They may be filled even when PresetKnobCount is 0, and
        /// with one knob the label sits in PresetKnob2 while PresetKnob1 stays empty.
        /// </summary>
        [DataMember(Order = 14)]
        public string PresetKnob1 { get; set; }

        [DataMember(Order = 15)]
        public string PresetKnob2 { get; set; }

        [DataMember(Order = 16)]
        public int PresetKnobCount { get; set; }

        [DataMember(Order = 17)]
        public bool CanStoreFullPresets { get; set; }

        /// <summary>
        /// Presets per knob slot. For one-knob devices the count is in the second slot. The values
        /// need not add up to PresetCount, as SuperChamp's 16 and 15 against 0 show.
        /// </summary>
        [DataMember(Order = 18)]
        public int PresetCountKnob1 { get; set; }

        [DataMember(Order = 19)]
        public int PresetCountKnob2 { get; set; }

        /// <summary>
        /// Set only by the Mustang12 and Mustang345 profiles, V1 and V2.
        /// </summary>
        [DataMember(Order = 20)]
        public bool BootModeResponseAlwaysDeviceDetect { get; set; }

        /// <summary>
        /// Set only by the two floor profiles, which are also the only ones setting
        /// SupportsFxBypassLoop.
        /// </summary>
        [DataMember(Order = 21)]
        public bool SupportsDualExpressionPedals { get; set; }

        [DataMember(Order = 22)]
        public bool SupportsFxBypassLoop { get; set; }

        /// <summary>
        /// Holds DeviceFirmwareName strings, not profile references. Every profile other than the
        /// fallback lists its own name. The Mustang12 and Mustang345 V1/V2 pairs list each other,
        /// while the floor pairing runs one way only.
        /// </summary>
        [DataMember(Order = 23)]
        public string[] RestoreCompatibleDevs { get; set; }

        /// <summary>
        /// TYPE_Color for both Mustang12, both Mini and the Bronco profile, TYPE_Alphabet only for
        /// PassportMini, and TYPE_NONE for the rest.
        /// </summary>
        [DataMember(Order = 24)]
        public AmpSlotIndicatorType AmpSlotType { get; set; }
    }
}
