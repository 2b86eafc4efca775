/*
 * Keeps a static flag and a callback; OnInjectionDetection sets the flag, logs an error and
 * invokes the callback that Init stored last.
 */
using System;
using UnityEngine;

public class InjectionDetection
{
	private static Action _onInjectionDetection;
	public static bool IsInjectionDetected { get; private set; }

	public static void Init(Action onInjectionDetection)
	{
		// Each call replaces the earlier callback; null leaves detection with the flag and log
		// only.
		_onInjectionDetection = onInjectionDetection;
	}

	private static void OnInjectionDetection()
	{
		IsInjectionDetected = true;
		Debug.LogError("INJECTION DETECTED");

		if (_onInjectionDetection != null)
		{
			_onInjectionDetection();
		}
	}
}
