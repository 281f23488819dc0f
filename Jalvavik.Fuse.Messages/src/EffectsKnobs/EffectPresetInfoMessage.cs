using System.Collections.Generic;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages.EffectsKnobs
{
  /// <summary>
  /// Modules Effect Knobs positions and Effects Configurations.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class EffectPresetInfo
  {
    /// <summary>
    /// Gets or sets the Position of the knob.
    /// <seealso cref="KnobType"/>
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public KnobPosition KnobType { get; set; }
    /// <summary>
    /// Gets or sets the StepPosition of the knob.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public int Position { get; set; }
    /// <summary>
    /// Gets or sets the Preset Name for the Knob.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the List of Fx Modules as defined in the preset file.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 4)]
    public List<FXModule> FxModules { get; set; }

    /// <summary>
    /// Gets or sets the exp module.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 5)]
    public ExpressionPedalModule ExpModule { get; set; }

    /// <summary>
    /// Gets or sets the usb gain.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 6)]
    public byte USBGain { get; set; }
  }

  /// <summary>
  /// Provides an enumerable collection of EffectPresetInfo objects.
  /// <see cref="EffectPresetInfo"/>
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class EffectPresetInfoMessage : BaseMessage
  {
    /// <summary>
    /// Gets or sets the collection of Effect Presets that describe
    /// the position of an effects Preset on the overall Effects knob
    /// slider.
    /// <seealso cref="EffectPresetInfo"/>
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public List<EffectPresetInfo> EffectPresets { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this message is a delete message
    /// for a preset.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public bool IsDeleteMessage { get; set; }
  }
}
