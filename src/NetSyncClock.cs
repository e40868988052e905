using System;
using UnityEngine;

/// <summary>
/// The game's clock, synced to the server's UTC time. NowTime is the last synced UTC time (this device's UTC now
/// until SetServerTime is called) plus the real time the game has run since, so it keeps going with the game and
/// does not follow changes to the device's clock.
/// </summary>
public class NetSyncClock
{
	private DateTime _syncedUtc;
	private float _syncedRealtime;
	
	public NetSyncClock()
	{
		SetServerTime(DateTime.UtcNow);
	}
	
	public DateTime NowTime
	{
		get { return _syncedUtc + TimeSpan.FromSeconds(Time.realtimeSinceStartup - _syncedRealtime); }
	}
	
	/// <summary>
	/// Takes the server's UTC now; a local-kind time is converted to UTC first.
	/// </summary>
	public void SetServerTime(DateTime pServerUtc)
	{
		if (pServerUtc.Kind == DateTimeKind.Local)
		{
			pServerUtc = pServerUtc.ToUniversalTime();
		}
		_syncedUtc = pServerUtc;
		_syncedRealtime = Time.realtimeSinceStartup;
	}
}
