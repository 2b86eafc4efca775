/*
 * Extension methods that call a delegate only when it is non-null and otherwise do nothing.
 */
using System;

public static class ActionExtensions
{
	public static void SafetyInvoke(this Action action)
	{
		if (action == null)
			return;

		action();
	}

	public static void SafetyInvoke<T>(this Action<T> action, T value)
	{
		if (action == null)
			return;

		action(value);
	}
}
