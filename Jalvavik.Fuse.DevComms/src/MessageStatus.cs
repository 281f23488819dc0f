/*
 * Tracks whether a message is unsent, sent, failed or incoming.
 */
namespace Jalvavik.Fuse.DevComms
{
    public enum MessageStatus
    {
        MessageUnsent,
        MessageSentOk,
        MessageSendFailed,
        MessageIsIncoming
    }
}
