using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.PresetLib
{
    /// <summary>
    /// One preset slot, amp or effect. It is built from an amp packet, from database defaults or
    /// from preset XML.
    /// </summary>
    [DataContract]
    public class FXModule : Observable
    {
        /// <summary>
        /// Set by the XML constructor when any loaded parameter reports dirty. It is not a data
        /// member, so it is not serialized.
        /// </summary>
        public bool WasDirty = false;

        /// <summary>
        /// Constructor that only stores the product of the module.
        /// </summary> 
        public FXModule(PresetCapabilities capabilities)
        {
            // store product id for later references
            ProductId = capabilities.ProductId;
        }
        /// <summary>
        /// constructor: sets fx type, id and fxparam values from Get_Amp_related_parameters slice commands from 0x2A/0x2E default preset
        /// </summary>
        /// <param name="capabilities">The product for the module</param>
        /// <param name="fromAmpCommand">The command received from the amp</param>
        public FXModule(PresetCapabilities capabilities, byte[] fromAmpCommand)
        {
            // store product id for later references
            ProductId = capabilities.ProductId;

            // There are 18 slots whatever the product, so the module may hold at most 18
            // parameters. Slots past NumberOfParameters stay null.
            Parameters = Enumerable.Repeat((FxParameter)null, GDEC3_FX_MAX_PARAMS).ToList();

            byte[] bp1 = new byte[2];

            //bytes 3,4 are the fx/Amp ID
            bp1[0] = fromAmpCommand[3];
            // Bytes 3 and 4 are packed into the 16-bit module id.
            bp1[1] = fromAmpCommand[4];

            //byte 2 is the fx/amp type
            FxType = (ModuleDbType)fromAmpCommand[2];

            FxDbType = Preset.FindFxDbDocFxType(FxType);
            FxId = ByteMacros.HIDBYTES_PACK16(bp1);

            // First throws if the amp reports an id that is not in the database.
            FXDB.Param[] foundParams = Preset.FxDb.GetProductById(capabilities.FxDbId).GetModuleById(FxDbType).Module
                .First(m => m.ID == FxId)
                .Param;
            // A module without Param entries gets zero parameters, and no values are read.
            NumberOfParameters = foundParams == null ? (byte)0 : (byte)foundParams.Length;

            if (FxType != ModuleDbType.eHidAmpType)
            {   // position is defined for preset segments of fx/mod/delay/reverb
                // The amp keeps position 0; other modules take byte 6.
                ModulePosition = fromAmpCommand[6];
            }

            IsActivated = true;
            // The packet gives no bypass state, so the module always starts active with mode 1.
            BypassMode = 1;

            //create the parameters for the transmitted fx
            for (byte tpi = 0; tpi < NumberOfParameters; tpi++)
            {
                // Here the parameter index equals the slot index.
                Parameters[tpi] = new FxParameter(capabilities, Preset.FindFxDbDocFxType(FxType), FxId, tpi);
            }

            // unflagged suppressed params list
            IList<byte> suppressedParameters = new List<byte>();

            //now set the param values
            for (byte pc = 0; pc < NumberOfParameters; pc++)
            {
                // The suppressed list is shared with the cascades below. A parameter suppressed by
                // an earlier parameter's rule is skipped, so it keeps the value that rule set.
                FxParameter transmittedParam = Parameters[pc];

                // preserve the order of the param. list -skip over cascaded param.s
                if (!suppressedParameters.Contains(transmittedParam.ParameterIndex))
                {
                    // Values start at byte 26, two bytes each: parameter 0 reads bytes 26-27 and
                    // parameter 3 reads 32-33.
                    int i = (pc * 2) + 7 + 19;
                    byte[] bp2 = new byte[2];

                    bp2[0] = fromAmpCommand[i];
                    bp2[1] = fromAmpCommand[i + 1];
                    // The raw value is stored first. The call below then forces the value from
                    // ConvertTo16BitIfDelayTime and runs the cascading rules even if nothing
                    // changed.
                    transmittedParam.ParameterValue = ByteMacros.HIDBYTES_PACK16(bp2);

                    // note: there ordering of this param in the list may shift with cascading rules
                    SetFxParameter(transmittedParam, transmittedParam.ConvertTo16BitIfDelayTime(), capabilities, true, ref suppressedParameters);
                }
            }
        }

        /// <summary>
        /// Default ctor to support serialization.  This ctor should not be used for creating
        /// FXModules, use the ctor FXModule(PresetCapabilities capabilities, FxDbDocFxTypes fxdbType, ushort fxdbId, int position) instead.
        /// </summary>
        [Obsolete("Do not use this constructor.  It is intended for serialization purposes only", true)]
        public FXModule()
        {
        }
        /// <summary>
        /// constructor: syncs with the Fx Library
        /// </summary>
        public FXModule(PresetCapabilities capabilities, FxDbDocFxTypes fxdbType, ushort fxdbId) :
            this(capabilities, fxdbType, fxdbId, 0)
        {
        }

        /// <summary>
        /// constructor: create a new FXModule instance using the given product, module type, module id, and module position
        /// </summary>
        /// <param name="capabilities">The product for the module</param>
        /// <param name="fxdbType">The type of module</param>
        /// <param name="fxdbId">The ID of the module</param>
        /// <param name="position">The module position</param>
        public FXModule(PresetCapabilities capabilities, FxDbDocFxTypes fxdbType, ushort fxdbId, int position)
        {
            // store product id for later references
            ProductId = capabilities.ProductId;
            // FxDbType and FxId must be set before LoadDefaults, which looks the module up by
            // them.
            FxDbType = fxdbType;
            FxId = fxdbId;
            ModulePosition = position;
            IsActivated = true;
            // Replaced by the database bypass mode when LoadDefaults finds the module.
            BypassMode = 1;
            LoadDefaults();
        }

        /// <summary>
        /// constructor: sets fx type, id and fxparam values from an XML file
        /// syncs with the Fx Library
        /// </summary>
        public FXModule(PresetCapabilities capabilities, XElement fromFileInput)
        {
            // store product id for later references
            ProductId = capabilities.ProductId;

            // The Module child must exist, or the next line throws NullReferenceException.
            XElement fxModule = fromFileInput.Element("Module");
            List<XElement> paramList = fxModule.Elements("Param").ToList();

            // Capabilities is looked up from ProductId, so ProductId must be assigned first.
            if (Capabilities.ProductId == PresetCapabilities.GdecCapabilities.ProductId)
            {
                Parameters = Enumerable.Repeat((FxParameter)null, GDEC3_FX_MAX_PARAMS).ToList();
            }
            else if (Capabilities.IsMustang || Capabilities.IsSuperchamp || Capabilities.IsMustangFloor)
            {
                Parameters = Enumerable.Repeat((FxParameter)null, MUSTANG_FX_MAX_PARAMS).ToList();
            }
            else if (Capabilities.ProductId == PresetCapabilities.BroncoCapabilities.ProductId)
            {
                Parameters = Enumerable.Repeat((FxParameter)null, MUSTANG_FX_MAX_PARAMS).ToList();
            }

            //Amp is no longer an attribute we will use, check to see if ID is null and use Amp/Dist
            //otherwise assume we have FxTypes post 2.2 preset format
            var xIdElement = fromFileInput.Attribute("ID");
            // The container's ID gives the module type; a missing ID means type 0.
            FxDbType = (FxDbDocFxTypes)(xIdElement != null ? Convert.ToByte(xIdElement.Value) : 0);

            FxType = Preset.FindModuleDbType(FxDbType);

            //00 for a fxtype amp, positions are defined for fx/mods/delays/reverbs
            if (FxDbType != FxDbDocFxTypes.AMPLIFIER)
            {
                // POS is required for every module but the amplifier, which keeps position 0.
                ModulePosition = Convert.ToInt32(fxModule.Attribute("POS").Value);
            }

            //either way the hex id of the effect will have its own XAttribute
            FxId = Convert.ToUInt16(fxModule.Attribute("ID").Value);

            //check in case we loaded an invalid module from and older preset
            if (Preset.FxDb.Product.First(p => p.ID == capabilities.FxDbId).GetModuleById(FxDbType).Module.FirstOrDefault(m => m.ID == FxId) == null)
            {
                // The module is unknown to the database, so the file's values are dropped and the
                // replacement starts from database defaults.
                if (FxDbType == FxDbDocFxTypes.AMPLIFIER)
                {
                    //amp exception not in the amp DB, swap for an equivalent
                    FxId = Capabilities.GetEquivalentAmp(FxId);
                }
                else
                {
                    FxId = 0;
                }
                LoadDefaults();
                return;
            }

            // load the defaults (min, mind, step, etc.), then what the file holds
            LoadDefaults();
            // This overrides the count LoadDefaults took from the database. Values are placed into
            // the defaults list by position, so the file must not list more parameters than that
            // list holds.
            NumberOfParameters = (byte)paramList.Count();

            // BypassState is required when the product stores it; otherwise the module loads
            // active.
            IsActivated = Capabilities.AllowStorageOfBypassState ? Convert.ToBoolean(Convert.ToByte(fxModule.Attribute("BypassState").Value)) : true;

            //Load optional effect mode if the product supports it
            if (Capabilities.AllowsBypassModeControl)
            {
                // Without the attribute, the database value from LoadDefaults stays.
                var bypassModeAtt = fxModule.Attribute("BypassMode");
                if (bypassModeAtt != null)
                    BypassMode = Convert.ToByte(bypassModeAtt.Value);
            }
            else
            {
                BypassMode = 1;
            }

            for (int j = 0; j < NumberOfParameters; j++)
            {
                Parameters[j] = new FxParameter(Capabilities, FxType, FxId, paramList[j]);
                // One dirty parameter marks the whole module dirty.
                if (Parameters[j].WasDirty)
                    WasDirty = true;
            }
        }

        [DataMember(Order = 1)]
        public ModuleDbType FxType { get; set; }

        [DataMember(Order = 2)]
        public ushort FxId { get; set; }

        [DataMember(Order = 3)]
        public int ModulePosition { get; set; }

        /// <summary>
        /// With orderable modules, positions 0-3 come before the amp and position 5 comes after it.
        /// Otherwise only position 0 does.
        /// </summary>
        public bool IsPreAmplification { get { return Capabilities.HasOrderableFxModules ? (ModulePosition < 4) : ModulePosition == 0; } }

        /// <summary>
        /// May hold null slots after the amp-packet constructor. NumberOfParameters, not Count,
        /// gives how many are in use.
        /// </summary>
        [DataMember(Order = 4)]
        public List<FxParameter> Parameters { get; set; }

        [DataMember(Order = 5)]
        public byte NumberOfParameters { get; set; }

        [DataMember(Order = 6)]
        public bool IsActivated { get; set; }

        [DataMember(Order = 7)]
        public FxDbDocFxTypes FxDbType { get; set; }

        [DataMember(Order = 8)]
        public int ProductId { get; set; }

        public PresetCapabilities Capabilities
        {
            get
            {
                // Looked up on every access; ProductId is what gets serialized.
                return PresetCapabilities.LookupByProductId(ProductId);
            }
        }

        [DataMember(Order = 9)]
        public byte TapParameterIndex { get; set; }

        [DataMember(Order = 10)]
        public byte ExpressionPedalParameterIndex { get; set; }

        [DataMember(Order = 11)]
        public byte BypassMode { get; set; }

        [DataMember(Order = 12)]
        public bool IsModified { get; set; }

        public string FxShortName
                {
            get
            {
                string fxShortName = string.Empty;
                // Empty when the database has no module for FxId. Reading this also rewrites
                // FxType, as getFxDbModule does.
                var fxDbModule = getFxDbModule();

                if (fxDbModule != null)
                {
                    fxShortName = fxDbModule.ShortName;
                }

                return fxShortName;
            }
        }

        /// <summary>
        /// Gets the description for the module which is stored in the fx database
        /// </summary>
        public string Name
        {
            get
            {
                string name = string.Empty;
                // Empty when not found; this also rewrites FxType.
                var fxDbModule = getFxDbModule();

                if (fxDbModule != null)
                {
                    name = fxDbModule.Name;
                }
                return name;
            }
        }

        /// <summary>
        /// Loads the default values for this FXModule from the FX database
        /// </summary>
        public void LoadDefaults()
        {
            // When the module is missing, the three indexes keep their values and Parameters
            // becomes empty.
            var module = getFxDbModule();

            if (module != null)
            {
                this.SetAndNotify(() => TapParameterIndex, module.TapParamIndex);
                this.SetAndNotify(() => ExpressionPedalParameterIndex, module.ExpressionPedalIndex);
                this.SetAndNotify(() => BypassMode, module.BypassMode);
            }

            // Copying into a list creates the FxParameters once, since GetDefaultParameters is
            // lazy.
            this.SetAndNotify(() => Parameters, new List<FxParameter>(GetDefaultParameters(module)));
        }

        public IEnumerable<FxParameter> GetDefaultParameters(FXDB.Module module)
        {
            if (module != null)
            {
                // Side effect: the count comes from NumParams, not from the length of Param.
                NumberOfParameters = module.NumParams;

                if (module.Param != null)
                {
                    // Lazy: every enumeration builds new FxParameter objects.
                    return module.Param.Select(tempParam => new FxParameter(Capabilities, FxDbType, FxId, tempParam.ParamIndex));
                }

                return Enumerable.Empty<FxParameter>();
            }

            return Enumerable.Empty<FxParameter>();
        }

        /// <summary>
        /// Sets an Fx Parameter of this module to the given value, checking any cascading rules for the parameter
        /// </summary>
        /// <param name="paramIndex">The index of the parameter to set</param>
        /// <param name="paramValue">The new value for the parameter</param>
        /// <param name="capabilities">The currently selected product</param>
        /// <param name="force">True if the command must be sent, even if the value has not updated</param>
        /// <param name="suppressedParameters"> If provided, use reference to externally declared list.</param>
        public void SetFxParameter(byte paramIndex, ushort paramValue, PresetCapabilities capabilities, bool force, ref IList<byte> suppressedParameters)
        {
            // Does nothing when Parameters is null or no parameter has this index.
            var param = Parameters == null ? null :
                Parameters.FirstOrDefault(p => p.ParameterIndex == paramIndex);

            if (param != null)
            {
                SetFxParameter(param, paramValue, capabilities, force, ref suppressedParameters);
            }
        }

        /// <summary>
        /// Sets an Fx Parameter of this module to the given value, checking any cascading rules for the parameter
        /// </summary>
        /// <param name="param">The parameter to set</param>
        /// <param name="paramValue">The new value for the parameter</param>
        /// <param name="capabilities">The currently selected product</param>
        /// <param name="force">True if the command must be sent, even if the value has not updated</param>
        /// <param name="suppressedParameters"> If provided, use reference to externally declared list.</param>
        public void SetFxParameter(FxParameter param, ushort paramValue, PresetCapabilities capabilities, bool force, ref IList<byte> suppressedParameters)
        {
            // Base case, set the parameter to the new value and send the param out
            if (suppressedParameters == null)
                suppressedParameters = new List<byte>();

            // Without force, an unchanged value neither notifies nor cascades. Setters pass force
            // false, so a cascade recurses only while it keeps changing values.
            if (param.ParameterValue != paramValue || force)
            {
                param.SetAndNotify(() => param.ParameterValue, paramValue);
                // A suppressed parameter still takes the value, but its own rules do not fire.
                if (!suppressedParameters.Contains(param.ParameterIndex))
                {
                    //Check for any triggers that are dependent on this parameter
                    var lookupRules = Preset.FxRules.ParamCascadingRule.Where(r => ((r.ProductIdSpecified == false || r.ProductId == capabilities.FxDbId) && (r.FxIdSpecified == false || r.FxId == FxId) && r.FxTypeId == (int)FxDbType && r.ParamIndex == param.ParameterIndex));

                    // Apply the cascading rules for each one
                    foreach (var rule in lookupRules)
                    {
                        // Rules match on type and parameter index, and on product and module id
                        // only when those are set. All applies for every value, before the value
                        // trigger.
                        if (rule.All != null)
                            applyCascadingParameterTrigger(rule.All, capabilities.FxDbId, ref suppressedParameters);

                        //Check all the triggers to see if the value exists in one of them
                        FXDB.ParamCascadingRuleValueTrigger trigger = null;

                        // The first trigger with an equal value wins; Default applies only when
                        // none matches.
                        if (rule.Trigger != null)
                            trigger = rule.Trigger.FirstOrDefault(t => t.Value == paramValue);

                        if (trigger == null)
                        {
                            //If no override rule exists for the value, use the default
                            if (rule.Default != null)
                                applyCascadingParameterTrigger(rule.Default, capabilities.FxDbId, ref suppressedParameters);
                        }
                        else
                        {
                            //Apply the trigger associated with this param and value
                            applyCascadingParameterTrigger(trigger, capabilities.FxDbId, ref suppressedParameters);
                        }
                    }
                }
            }
        }

        public static int GDEC3_FX_MAX_PARAMS { get { return gdec3_fx_max_params; } }
        private static int gdec3_fx_max_params = 18;

        public static int MUSTANG_FX_MAX_PARAMS { get { return mustang_fx_max_params; } }
        private static int mustang_fx_max_params = 32;

        /// <summary>
        /// Writes the XML that the file constructor reads back; Clone relies on it.
        /// </summary>
        public XElement AsFileOutput()
        {
            XElement containerElement = null;

            switch (FxType)
            {
                // The XML constructor casts these IDs to FxDbDocFxTypes, so they must match that
                // enum. Amplifier carries no ID and reads back as type 0.
                case ModuleDbType.eHidAmpType:
                    containerElement = new XElement("Amplifier");
                    break;
                case ModuleDbType.eHidStompType:
                    containerElement = new XElement("Stompbox", new XAttribute("ID", "1"));
                    break;
                case ModuleDbType.eHidModType:
                    containerElement = new XElement("Modulation", new XAttribute("ID", "2"));
                    break;
                case ModuleDbType.eHidDlyType:
                    containerElement = new XElement("Delay", new XAttribute("ID", "3"));
                    break;
                case ModuleDbType.eHidRvbType:
                    containerElement = new XElement("Reverb", new XAttribute("ID", "4"));
                    break;

                default:
                    containerElement = new XElement("Amplifier");
                    break;
            }

            // Convert.ToByte throws OverflowException for a position outside 0-255. Only the first
            // NumberOfParameters parameters are written.
            XElement fxModule = new XElement("Module",
                new XAttribute("ID", Convert.ToString(FxId)),
                new XAttribute("POS", Convert.ToString(Convert.ToByte(ModulePosition))),
                from param in (Parameters ?? new List<FxParameter>()).Take(NumberOfParameters)
                select param.AsFileOutput());

            if (Capabilities.AllowStorageOfBypassState)
                fxModule.Add(new XAttribute("BypassState", Convert.ToString(Convert.ToByte(IsActivated))));

            if (Capabilities.AllowsBypassModeControl)
                fxModule.Add(new XAttribute("BypassMode", Convert.ToString(BypassMode)));

            // Because we are doing a deep clone, having an xmlElement with no elements won't get filled in correctly
            // So We put and empty string as a value in the xml element
            if (NumberOfParameters == 0)
                fxModule.Add(string.Empty);

            containerElement.Add(fxModule);

            return containerElement;
        }

        /// <summary>
        /// Applies the given cascade parameter rule for a turned on fx module
        /// </summary>
        /// <param name="trigger">the cascade rule that has been triggered</param>
        /// <param name="productId">the id of the current product</param>
        /// <param name="suppressedParameters"> If provided, use reference to external suppressed param. list.</param>        
        private void applyCascadingParameterTrigger(FXDB.ParamCascadingRuleTrigger trigger, ushort productId, ref IList<byte> suppressedParameters)
        {
            // Null is replaced so that suppression persists through the whole cascade.
            if (suppressedParameters == null)
                suppressedParameters = new List<byte>();

            // Setter must not be null, or the loop throws.
            foreach (FXDB.ParamCascadingRuleSetter setter in trigger.Setter)
            {
                // The parameter is suppressed before the set, so the setter's value is still
                // written but its own rules are skipped.
                if (setter.Suppress)
                    suppressedParameters.Add(setter.ParamIndex);

                SetFxParameter(setter.ParamIndex, setter.Value, Capabilities, false, ref suppressedParameters);
            }
        }

        private FXDB.Module getFxDbModule()
        {
            // First throws if the product's FxDbId is not in the database.
            var product = Preset.FxDb.Product.First(p => p.ID == Capabilities.FxDbId);

            IEnumerable<FXDB.Module> overloadedFxDbModules = null;

            // This also rewrites FxType to match FxDbType. Any other FxDbType leaves the list
            // null, and the lookup below throws.
            switch (FxDbType)
            {
                case FxDbDocFxTypes.AMPLIFIER:
                    FxType = ModuleDbType.eHidAmpType;
                    overloadedFxDbModules = product.Amplifier.Module;
                    break;

                case FxDbDocFxTypes.DISTORTION:
                    FxType = ModuleDbType.eHidStompType;
                    overloadedFxDbModules = product.Distortion.Module;
                    break;

                case FxDbDocFxTypes.MODULATION:
                    FxType = ModuleDbType.eHidModType;
                    overloadedFxDbModules = product.Modulation.Module;
                    break;

                case FxDbDocFxTypes.DELAY:
                    FxType = ModuleDbType.eHidDlyType;
                    overloadedFxDbModules = product.Delay.Module;
                    break;

                case FxDbDocFxTypes.REVERB:
                    FxType = ModuleDbType.eHidRvbType;
                    overloadedFxDbModules = product.Reverb.Module;
                    break;
            }

            // Null when no module has this FxId.
            return overloadedFxDbModules.FirstOrDefault(m => m.ID == FxId);
        }

        /// <summary>
        /// Only what AsFileOutput writes survives. IsModified resets, the tap and pedal indexes
        /// come from the database, and IsActivated is kept only when the product stores bypass
        /// state.
        /// </summary>
        public FXModule Clone()
        {
            // Deep copy through the file format
            return new FXModule(Capabilities, AsFileOutput());
        }
    }
}
