/*
 * Asks to save the band track at the given path to the amp's hard drive.
 */
namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class SaveBandTrackToAmpHardDriveMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string BandTrackPath { get; set; }
  }
}
