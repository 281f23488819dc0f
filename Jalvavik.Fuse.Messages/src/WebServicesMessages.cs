/*
 * Holds two messages: one asks to open ASIO and carries a Guid member named Hack, and the other
 * carries a web link string.
 */
using System;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class OpenAsioMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public Guid Hack { get; set; }
  }
  [System.Runtime.Serialization.DataContract]
  public class OpenWebLinkMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string WebLink { get; set; }
  }
}
