/*
 * Declares two USB communication modes and one firmware mode whose value is assigned explicitly.
 */
using Jalvavik.Fuse.DevComms.Messages;

namespace Jalvavik.Fuse.DevComms.CommunicationLayer
{
    public enum UsbCommunicationMode
    {
        EndpointWriter,
        ControlTransfer
    }

    /// <summary>USB interface numbers passed to ICommunicationLayer.Init.</summary>
    public enum UsbFirmwareMode
    {
        AudioHid = 2
    }
}
