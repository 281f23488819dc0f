/*
 * Carries the device message of a preset load to event handlers; only the constructor sets it.
 */
using System;
using Jalvavik.Fuse.DevComms.Messages;

namespace Jalvavik.Fuse.DevComms
{
	public class LoadPresetEventArgs : EventArgs
	{
		public DeviceMessage _presetLoadMessage { get; private set; }
		public LoadPresetEventArgs(DeviceMessage item)
		{
			_presetLoadMessage = item;
		}
	}
}
