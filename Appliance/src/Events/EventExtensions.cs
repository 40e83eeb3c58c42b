/*
 * Raises an event only when it has subscribers, so invoking an event that has no handlers does
 * nothing.
 */
using System;

namespace Appliance.Events {
	public static class EventExtensions {
		public static void RaiseEvent(this EventHandler handler, object sender, EventArgs args) {
			if (handler != null)
				handler(sender, args);
		}

		public static void RaiseEvent<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs {
			if (handler != null)
				handler(sender, args);
		}
	}
}
