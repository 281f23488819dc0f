/*
 * Defines the data-only messages for preset backup and restore: requests to back up all presets or
 * one amp slot, and to list, delete or restore backup files, plus replies carrying the file list,
 * progress or an error text. BackupFileInfo describes one backup file and travels inside
 * BackupFileListMessage rather than being a message itself. Each member's DataMember Order fixes
 * its place in the serialized form, so renumbering breaks peers that use the old numbering.
 */
using System;
using System.Collections.Generic;

namespace Jalvavik.Fuse.Messages
{
  [System.Runtime.Serialization.DataContract]
  public class BackupAllAmpPresetsMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public bool IncludeBandTracks { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 2)]
    public string BackupDescription { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  public class BackupAmpPresetMessage : BaseMessage
  {
    /// <summary>
    /// A byte, so only slots 0 through 255 can be named on the wire.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public byte AmpSlot { get; set; }

    /// <summary>
    /// A single bool, while the all-presets request names its flag IncludeBandTracks; the names
    /// differ by one letter.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 2)]
    public bool IncludeBandTrack { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 3)]
    public string BackupDescription { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  public class BackupFileInfo
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public DateTime Date { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 2)]
    public string Description { get; set; }

    /// <summary>
    /// Held as a single string, not a collection of presets.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 3)]
    public string Presets { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 4)]
    public string Path { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 5)]
    public bool ContainsAllPresets { get; set; }

    [System.Runtime.Serialization.DataMember(Order = 6)]
    public bool ContainsBandTracks { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  public class BackupFileListMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public List<BackupFileInfo> BackupFiles { get; set; }
  }
  [System.Runtime.Serialization.DataContract]
  public class BackupProgressMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public double PercentComplete { get; set; }
  }
  [System.Runtime.Serialization.DataContract]
  public class BackupRestoreErrorMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string ErrorMessage { get; set; }
  }
  [System.Runtime.Serialization.DataContract]
  public class DeletePresetBackupsMessage : BaseMessage
  {
    /// <summary>
    /// Several backup files can be removed in one message, one path per entry.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public List<string> Paths { get; set; }
  }
  /// <summary>
  /// No members: the type alone asks for the backup file list.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class GetBackupFileListMessage : BaseMessage
  {
  }
  [System.Runtime.Serialization.DataContract]
  public class RestorePresetBackupMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public string Path { get; set; }
  }
  /// <summary>
  /// Same shape as BackupProgressMessage but a distinct type, so receivers tell restore progress
  /// from backup progress by type.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class RestoreProgressMessage : BaseMessage
  {
    [System.Runtime.Serialization.DataMember(Order = 1)]
    public double PercentComplete { get; set; }
  }
}
