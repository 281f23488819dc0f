/*
 * Event arguments carrying a DeviceMessage; the static Create lets callers infer T from the
 * message instead of naming the generic type, and the message is fixed once built.
 */
namespace Jalvavik.Fuse.DevComms.Events
{
    using Jalvavik.Fuse.DevComms.Messages;
    using System;

    public static class DeviceMessageEventArgs
    {
        public static DeviceMessageEventArgs<T> Create<T>(T message) where T : DeviceMessage
        {
            return new DeviceMessageEventArgs<T>(message);
        }
    }

    public class DeviceMessageEventArgs<T> : EventArgs where T : DeviceMessage
    {
        public T Message { get; private set; }

        public DeviceMessageEventArgs(T message)
        {
            this.Message = message;
        }
    }
}
