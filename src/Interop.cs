/*
 * Static event hub: each method raises its event with null sender and arguments, and does nothing
 * when no handler is attached.
 */
using UnityEngine;
using System;

public static class Interop
{
	public static event EventHandler AdDuplexEnabled;
	public static event EventHandler AdDuplexDisabled;
	public static event EventHandler showFullScreen;

	public static void DisableAdDuplex()
	{
		if (AdDuplexDisabled != null)
		{
			AdDuplexDisabled(null, null);
		}
	}

	public static void EnableAdDuplex()
	{
		if (AdDuplexEnabled != null)
		{
			AdDuplexEnabled(null, null);
		}
	}
	public static void EnableFullScreen()
	{
		if (showFullScreen != null)
		{
			showFullScreen(null, null);
		}
	}
}
