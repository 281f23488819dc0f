using System.Linq;
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.GeneralUtil;
using System.Xml.Serialization;

namespace Jalvavik.Fuse.Messages
{
  // this message is from the ui and is sent when the user decides to save
  // changes to a presets metadata
  [System.Runtime.Serialization.DataContract]
  public class PresetMetadataMessage : BaseMessage
  {
    /// <summary>
    /// Gets or sets the full path of the preset to be modified
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string PresetPath { get; set; }

    /// <summary>
    /// Gets or sets the description of the preset.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public string Description { get; set; }

    /// <summary>
    /// gets or sets the tags showing on the front end
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public string Tags { get; set; }

    /// <summary>
    /// gets or sets the Genre1
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 4, IsRequired = true)]
    public Genre Genre1 { get; set; }

    /// <summary>
    /// gets or sets the Genre2
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 5, IsRequired = true)]
    public Genre Genre2 { get; set; }

    /// <summary>
    /// gets or sets the Genre3
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 6, IsRequired = true)]
    public Genre Genre3 { get; set; }
  }
}
