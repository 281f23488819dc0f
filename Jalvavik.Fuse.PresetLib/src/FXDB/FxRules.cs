namespace Jalvavik.Fuse.PresetLib.FXDB
{

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    public class Param
    {

        private string nameField;

        private string name8Field;

        private byte controlIndexField;

        private ushort paramTypeField;

        private ushort valueField;

        private byte paramIndexField;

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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name8
        {
            get
            {
                return this.name8Field;
            }
            set
            {
                this.name8Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ControlIndex
        {
            get
            {
                return this.controlIndexField;
            }
            set
            {
                this.controlIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort ParamType
        {
            get
            {
                return this.paramTypeField;
            }
            set
            {
                this.paramTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ParamIndex
        {
            get
            {
                return this.paramIndexField;
            }
            set
            {
                this.paramIndexField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://jalvavik.com/fxdb.xsd", IsNullable = false)]
    public class FxRuleSet
    {

        private ParamCascadingRule[] paramCascadingRuleField;

        [System.Xml.Serialization.XmlElementAttribute("ParamCascadingRule")]
        public ParamCascadingRule[] ParamCascadingRule
        {
            get
            {
                return this.paramCascadingRuleField;
            }
            set
            {
                this.paramCascadingRuleField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    public class ParamCascadingRule
    {

        private ushort productIdField;

        private bool productIdSpecifiedField;

        private ushort fxIdField;

        private bool fxIdSpecifiedField;

        private int fxTypeIdField;

        private byte paramIndexField;

        private ParamCascadingRuleTrigger allField;

        private ParamCascadingRuleTrigger defaultField;

        private ParamCascadingRuleValueTrigger[] triggerField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort ProductId
        {
            get
            {
                return this.productIdField;
            }
            set
            {
                this.productIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProductIdSpecified
        {
            get
            {
                return this.productIdSpecifiedField;
            }
            set
            {
                this.productIdSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort FxId
        {
            get
            {
                return this.fxIdField;
            }
            set
            {
                this.fxIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FxIdSpecified
        {
            get
            {
                return this.fxIdSpecifiedField;
            }
            set
            {
                this.fxIdSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int FxTypeId
        {
            get
            {
                return this.fxTypeIdField;
            }
            set
            {
                this.fxTypeIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ParamIndex
        {
            get
            {
                return this.paramIndexField;
            }
            set
            {
                this.paramIndexField = value;
            }
        }

        public ParamCascadingRuleTrigger All
        {
            get
            {
                return this.allField;
            }
            set
            {
                this.allField = value;
            }
        }

        public ParamCascadingRuleTrigger Default
        {
            get
            {
                return this.defaultField;
            }
            set
            {
                this.defaultField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Trigger")]
        public ParamCascadingRuleValueTrigger[] Trigger
        {
            get
            {
                return this.triggerField;
            }
            set
            {
                this.triggerField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ParamCascadingRuleValueTrigger))]
    public class ParamCascadingRuleTrigger
    {

        private ParamCascadingRuleSetter[] setterField;

        [System.Xml.Serialization.XmlElementAttribute("Setter")]
        public ParamCascadingRuleSetter[] Setter
        {
            get
            {
                return this.setterField;
            }
            set
            {
                this.setterField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    public class ParamCascadingRuleValueTrigger : ParamCascadingRuleTrigger
    {

        private ushort valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalvavik.com/fxdb.xsd")]
    public class ParamCascadingRuleSetter
    {

        private byte paramIndexField;

        private ushort valueField;

        private bool suppressField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ParamIndex
        {
            get
            {
                return this.paramIndexField;
            }
            set
            {
                this.paramIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Suppress
        {
            get
            {
                return this.suppressField;
            }
            set
            {
                this.suppressField = value;
            }
        }
    }
}
