/*
 * Enumerates stages, numbered from zero in declared order, of compiling a multi-part message.
 */
namespace Jalvavik.Fuse.DevComms
{
    public enum MessageCompilationState
    {
        InitialState,
        NameReceived,
        AmpReceived,
        StompReceived,
        ModReceived,
        DelayReceived,
        ReverbReceived,
        CompleteReceived
    }
}
