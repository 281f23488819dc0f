using System;
using Jalvavik.Fuse.DevComms.Events;

namespace Jalvavik.Fuse.DevComms
{
    /// <summary>
    /// Disconnected is 0, so it is the default for an unset field; DeviceLocator skips devices in
    /// this state.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected = 0,
        AudioHID,
        GDecMassStorage,
        MustangFamilyFirmwareUpdateMode,
    }

    public enum HIDSystemTypeID
    {
        HID_SYSTEM_TYPE_USB_AUDIO = 0x00,
        HID_SYSTEM_TYPE_MASS_STORAGE = 0x01,
        HID_SYSTEM_TYPE_NOT_AVAILABLE = 0x02,
    }

    /// <summary>
    /// ChangingToHID is 3. Values 4 and 5 are unused, and the last two are pinned at 6 and 7.
    /// </summary>
    public enum FirmwareUpdateState {
        NotUpdatingFirmware = 0,           //!< not updating firmware
        GoingIntoMassStorage,             //!< asking device to go into mass storage
        UploadingUpdateFile,              //!< uploading firmware update file
        ChangingToHID,                    //!< asking device to go back to HID
        WaitingForUserAmpOperations = 6,  //!< waiting for user amp to go back online after firmware update
        FirmwareUpdateFailed = 7,         //!< firmware update failed
    };

    /// <summary>
    /// Init comes before any data flows. DataReceived and Disconnected may be raised on a
    /// background thread.
    /// </summary>
    public interface ICommunicationLayer : IDisposable
    {
        string SerialNumber { get; }
        void Init(int interfaceId, Jalvavik.Fuse.DevComms.CommunicationLayer.UsbCommunicationMode writerMode);
        Boolean SendData(byte[] data);
        event EventHandler<DataEventArgs> DataReceived;
        event EventHandler Disconnected;
        void Start();
        void Stop();
    }
}
