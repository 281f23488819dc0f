/*
 * Requests a firmware update, describing the file by path, name and raw byte contents, together
 * with a flag asking for the factory default file.
 */
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class UpdateFirmwareMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string UpdateFilePath { get; set; }
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public string UpdateFileName { get; set; }
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public byte[] UpdateFileData { get; set; }
    [System.Runtime.Serialization.DataMember(Order = 4)]
    public bool UseFactoryDefaultFile { get; set; }
  }
}
