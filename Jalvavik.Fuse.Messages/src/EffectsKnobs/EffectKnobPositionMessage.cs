using System;
using System.Linq;
using Jalvavik.Fuse.GeneralUtil;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages.EffectsKnobs
{
  /// <summary>
  /// Defines the position of an effect knob slider control.
  /// position is represented as the number of steps from the zero position.
  /// <see cref="KnobType"/>
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class EffectKnobPositionMessage : BaseMessage
  {
    /// <summary>
    /// Gets or sets the knob Type of the effects module.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public KnobPosition KnobType { get; set; }
    /// <summary>
    /// Gets or sets the position of the knob control.
    /// Position is represented as an int value indicating the number of
    /// steps from the 0 location
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public int Position { get; set; }
  }
}
