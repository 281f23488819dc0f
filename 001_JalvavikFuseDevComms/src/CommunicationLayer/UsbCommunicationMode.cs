using Jalvavik.Fuse.DevComms.Messages;

namespace Jalvavik.Fuse.DevComms.CommunicationLayer
{
    public enum UsbCommunicationMode
    {
        EndpointWriter,
        ControlTransfer
    }
}
