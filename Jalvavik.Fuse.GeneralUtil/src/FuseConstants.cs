/*
 * Holds a one-second keepalive interval as a static read-only TimeSpan.
 */
using System;

namespace Jalvavik.Fuse.GeneralUtil
{
    public static class FuseConstants
    {
        public static readonly TimeSpan KeepaliveInterval = TimeSpan.FromSeconds(1);
    }
}
