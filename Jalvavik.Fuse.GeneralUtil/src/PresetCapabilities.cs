/*
 * Keeps a fixed table of nine product profiles as shared static instances, each with a product id,
 * FX database id, display name, preset filename prefix, default amp id and feature flags. Flags
 * that an initializer does not set stay false. LookupByProductId picks a profile from the private
 * array by ProductId, and GetEquivalentAmp answers from the chosen profile's DefaultAmpId. Every
 * property has a public setter, so a change to one of these shared instances is seen by every
 * holder of it.
 */
using System.Linq;

namespace Jalvavik.Fuse.GeneralUtil
{
    /// <summary>
    ///     What the presets of one product hold: its FX database product, its default amp and the optional preset parts.
    ///     The DeviceCapabilities of each device point at one of these through PresetProductId.
    /// </summary>
    public class PresetCapabilities
    {
        /// <summary>
        /// Uses ProductId -1, which no device entry uses, together with an empty name and prefix;
        /// every feature flag is false.
        /// </summary>
        public static readonly PresetCapabilities MissingCapabilities = new PresetCapabilities()
        {
            ProductId = -1,
            FxDbId = 10,
            DeviceName = "",
            PresetFilenamePrefix = "",
            DefaultAmpId = 0x67
        };

        /// <summary>
        /// Sets no feature flags, so every capability check on a G-DEC3 preset is false.
        /// </summary>
        public static readonly PresetCapabilities GdecCapabilities = new PresetCapabilities()
        {
            ProductId = 1,
            FxDbId = 10,
            DeviceName = "G-DEC3",
            PresetFilenamePrefix = "GD_",
            DefaultAmpId = 0x67
        };

        /// <summary>
        /// Sets IsMustang, bypass-state storage, orderable FX modules and the expression pedal.
        /// </summary>
        public static readonly PresetCapabilities MustangV1Capabilities = new PresetCapabilities()
        {
            ProductId = 2,
            FxDbId = 1,
            DeviceName = "Mustang",
            PresetFilenamePrefix = "MU_",
            DefaultAmpId = 0x67,
            IsMustang = true,
            AllowStorageOfBypassState = true,
            HasOrderableFxModules = true,
            AllowsExpressionPedal = true
        };

        /// <summary>
        /// Has the same flags as Mustang V1, plus bypass mode control and post-amp distortion.
        /// </summary>
        public static readonly PresetCapabilities MustangV2Capabilities = new PresetCapabilities()
        {
            ProductId = 3,
            FxDbId = 13,
            DeviceName = "Mustang V2",
            PresetFilenamePrefix = "M2_",
            DefaultAmpId = 0x67,
            IsMustang = true,
            AllowStorageOfBypassState = true,
            AllowsBypassModeControl = true,
            HasOrderableFxModules = true,
            AllowsExpressionPedal = true,
            AllowsPostAmpDistortion = true
        };

        /// <summary>
        /// Sets IsMustangFloor instead of IsMustang, so a check on IsMustang is false for floor
        /// units. Over Mustang V2 it adds the FX bypass loop and dual expression pedals.
        /// </summary>
        public static readonly PresetCapabilities MustangFloorCapabilities = new PresetCapabilities()
        {
            ProductId = 4,
            FxDbId = 7,
            DeviceName = "Mustang Floor",
            PresetFilenamePrefix = "MF_",
            DefaultAmpId = 0x67,
            IsMustangFloor = true,
            AllowStorageOfBypassState = true,
            AllowsBypassModeControl = true,
            HasOrderableFxModules = true,
            AllowsExpressionPedal = true,
            AllowsPostAmpDistortion = true,
            SupportsFxBypassLoop = true,
            SupportsDualExpressionPedals = true
        };

        /// <summary>
        /// Matches Mustang Floor in every value except ProductId and DeviceName, including the
        /// "MF_" prefix, so the filename prefix alone cannot tell the two apart.
        /// </summary>
        public static readonly PresetCapabilities MustangFloorV2Capabilities = new PresetCapabilities()
        {
            ProductId = 5,
            FxDbId = 7,
            DeviceName = "Mustang Floor V2",
            PresetFilenamePrefix = "MF_",
            DefaultAmpId = 0x67,
            IsMustangFloor = true,
            AllowStorageOfBypassState = true,
            AllowsBypassModeControl = true,
            HasOrderableFxModules = true,
            AllowsExpressionPedal = true,
            AllowsPostAmpDistortion = true,
            SupportsFxBypassLoop = true,
            SupportsDualExpressionPedals = true
        };

        /// <summary>
        /// This is the only entry whose DefaultAmpId is not 0x67 (it is 0x9C), so GetEquivalentAmp
        /// gives a different amp for Bronco presets.
        /// </summary>
        public static readonly PresetCapabilities BroncoCapabilities = new PresetCapabilities()
        {
            ProductId = 6,
            FxDbId = 11,
            DeviceName = "Bronco",
            PresetFilenamePrefix = "BR_",
            DefaultAmpId = 0x9C,
            AllowStorageOfBypassState = true,
            HasOrderableFxModules = true
        };

        /// <summary>
        /// This is the only entry with USB gain control. It has neither bypass-state storage nor
        /// orderable FX modules, and its FxDbId of 2259 needs the ushort range.
        /// </summary>
        public static readonly PresetCapabilities SuperChampCapabilities = new PresetCapabilities()
        {
            ProductId = 7,
            FxDbId = 2259,
            DeviceName = "SuperChampX2",
            PresetFilenamePrefix = "SC_",
            DefaultAmpId = 0x67,
            IsSuperchamp = true,
            AllowsExpressionPedal = true,
            SupportsUsbGainControl = true
        };

        /// <summary>
        /// Has the same flags as Bronco but keeps the 0x67 default amp.
        /// </summary>
        public static readonly PresetCapabilities PassportMiniCapabilities = new PresetCapabilities()
        {
            ProductId = 8,
            FxDbId = 6,
            DeviceName = "Passport Mini",
            PresetFilenamePrefix = "PM_",
            DefaultAmpId = 0x67,
            AllowStorageOfBypassState = true,
            HasOrderableFxModules = true
        };

        /// <summary>
        /// Lookup order follows this array, so if two entries ever shared a ProductId, the earlier
        /// one would win. MissingCapabilities is included, so looking up -1 returns it rather than
        /// null.
        /// </summary>
        private static readonly PresetCapabilities[] allCapabilities =
        {
            MissingCapabilities, GdecCapabilities, MustangV1Capabilities, MustangV2Capabilities, MustangFloorCapabilities,
            MustangFloorV2Capabilities, BroncoCapabilities, SuperChampCapabilities, PassportMiniCapabilities
        };

        /// <summary>
        ///     Finds the capabilities of a product; null when no product has the id.
        /// </summary>
        public static PresetCapabilities LookupByProductId(int productId)
        {
            // Scans the array in order: ids -1 and 1 through 8 match an entry, and any other id,
            // such as 0 or 9, gives null.
            return allCapabilities.FirstOrDefault(c => c.ProductId == productId);
        }

        /// <summary>
        ///     The amp that stands in for an amp the FX database of this product does not hold.
        /// </summary>
        public ushort GetEquivalentAmp(ushort ampId)
        {
            // The ampId argument is ignored: a Bronco profile returns 0x9C for every amp passed
            // in, and every other profile returns 0x67.
            return DefaultAmpId;
        }

        /// <summary>
        /// The key that LookupByProductId matches on.
        /// </summary>
        public int ProductId { get; set; }

        public ushort FxDbId { get; set; }

        public string DeviceName { get; set; }

        public string PresetFilenamePrefix { get; set; }

        /// <summary>
        /// The amp id that GetEquivalentAmp returns for this product.
        /// </summary>
        public ushort DefaultAmpId { get; set; }

        public bool IsMustang { get; set; }

        public bool IsSuperchamp { get; set; }

        public bool IsMustangFloor { get; set; }

        public bool AllowStorageOfBypassState { get; set; }

        public bool AllowsBypassModeControl { get; set; }

        public bool HasOrderableFxModules { get; set; }

        public bool AllowsExpressionPedal { get; set; }

        public bool AllowsPostAmpDistortion { get; set; }

        public bool SupportsUsbGainControl { get; set; }

        public bool SupportsFxBypassLoop { get; set; }

        public bool SupportsDualExpressionPedals { get; set; }
    }
}
