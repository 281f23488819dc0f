/*
 * Stamps a target product id onto a preset and everything inside it. GetConverter looks a
 * converter up by its source and target product ids. The base Convert method only rewrites ids,
 * and subclasses can override it to do more.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalvavik.Fuse.PresetLib.Conversion
{
    public abstract class PresetConverter
    {
        static private IEnumerable<PresetConverter> _converters = new PresetConverter[0];
        
        public static PresetConverter GetConverter(int fromProductId, int toProductId)
        {
            // Returns the first converter whose source and target ids both match, or null when
            // none does.
            return _converters.FirstOrDefault(c => c.SourceProductId == fromProductId && c.TargetProductId == toProductId);
        }

        protected PresetConverter()
        {
            
        }
        public abstract int SourceProductId { get; }
        
        public abstract int TargetProductId { get; }

        /// <summary>
        /// Sets the target id on the preset, its amp module, the amp parameters, each effect module
        /// and each effect parameter. Effect modules whose Parameters list is null are skipped.
        /// </summary>
        public virtual void Convert(Preset preset)
        {
            preset.ProductId = TargetProductId;
            preset.AmpModule.ProductId = TargetProductId;
            foreach (FxParameter parameter in preset.AmpModule.Parameters)
            {
                parameter.ProductId = TargetProductId;
            }

            foreach (FXModule fxModule in preset.FxModules)
            {
                fxModule.ProductId = TargetProductId;
                if (fxModule.Parameters != null)
                {
                    foreach (FxParameter parameter in fxModule.Parameters)
                    {
                        parameter.ProductId = TargetProductId;
                    }
                }
            }
        }
    }
}
