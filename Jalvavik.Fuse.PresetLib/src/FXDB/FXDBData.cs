namespace Jalvavik.Fuse.PresetLib.FXDB
{

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Linq;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://jalvavik.com/fxdb.xsd", IsNullable = false)]
    public class FXDataBase
    {

        private Product[] productField;

        [System.Xml.Serialization.XmlElementAttribute("Product")]
        public Product[] Product
        {
            get
            {
                return this.productField;
            }
            set
            {
                this.productField = value;
            }
        }

        public Product GetProductById(int id)
        {
            return Product.FirstOrDefault(p => p.ID == id);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Named))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Product))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ModuleCategory))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Module))]
    public class Identified
    {

        private ushort idField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Product))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Module))]
    public class Named : Identified
    {

        private string nameField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    public class Product : Named
    {

        private ModuleCategory amplifierField;

        private ModuleCategory distortionField;

        private ModuleCategory modulationField;

        private ModuleCategory delayField;

        private ModuleCategory reverbField;

        public ModuleCategory Amplifier
        {
            get
            {
                return this.amplifierField;
            }
            set
            {
                this.amplifierField = value;
            }
        }

        public ModuleCategory Distortion
        {
            get
            {
                return this.distortionField;
            }
            set
            {
                this.distortionField = value;
            }
        }

        public ModuleCategory Modulation
        {
            get
            {
                return this.modulationField;
            }
            set
            {
                this.modulationField = value;
            }
        }

        public ModuleCategory Delay
        {
            get
            {
                return this.delayField;
            }
            set
            {
                this.delayField = value;
            }
        }

        public ModuleCategory Reverb
        {
            get
            {
                return this.reverbField;
            }
            set
            {
                this.reverbField = value;
            }
        }

        public ModuleCategory GetModuleById(FxDbDocFxTypes moduleId)
        {
            return AllModuleCategories.FirstOrDefault(c => c.ID == (int)moduleId);
        }

        [XmlIgnore]
        public IEnumerable<ModuleCategory> AllModuleCategories
        {
            get
            {
                yield return Amplifier; 
                yield return Distortion;
                yield return Modulation;
                yield return Delay;
                yield return Reverb;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    public class ModuleCategory : Identified
    {

        private Module[] moduleField;

        [System.Xml.Serialization.XmlElementAttribute("Module")]
        public Module[] Module
        {
            get
            {
                return this.moduleField;
            }
            set
            {
                this.moduleField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    public class Module : Named
    {

        private Param[] paramField;

        private string shortNameField;

        private byte numParamsField;

        private byte tapParamIndexField;

        private byte expressionPedalIndexField;

        private byte bypassModeField;

        public Module()
        {
            this.tapParamIndexField = 0;
            this.expressionPedalIndexField = 0;
            this.bypassModeField = 0;
        }

        [System.Xml.Serialization.XmlElementAttribute("Param")]
        public Param[] Param
        {
            get
            {
                return this.paramField;
            }
            set
            {
                this.paramField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ShortName
        {
            get
            {
                return this.shortNameField;
            }
            set
            {
                this.shortNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte NumParams
        {
            get
            {
                return this.numParamsField;
            }
            set
            {
                this.numParamsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((byte)(0)))]
        public byte TapParamIndex
        {
            get
            {
                return this.tapParamIndexField;
            }
            set
            {
                this.tapParamIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((byte)(0)))]
        public byte ExpressionPedalIndex
        {
            get
            {
                return this.expressionPedalIndexField;
            }
            set
            {
                this.expressionPedalIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((byte)(0)))]
        public byte BypassMode
        {
            get
            {
                return this.bypassModeField;
            }
            set
            {
                this.bypassModeField = value;
            }
        }
    }


}
