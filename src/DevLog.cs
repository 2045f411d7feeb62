/*
 * Logging entry points with empty bodies, so every call does nothing.
 */
using UnityEngine;


public static class DevLog
{
	public const bool isDebug = false;

    public static void Hlog(string msg)
    {
    }

    public static void Tlog(string msg)
    {
    }
}
