using System;

/// <summary>
/// The game's clock, synced to the server's UTC time. NowTime is this device's UTC now shifted by
/// the offset to the server; until SetServerTime is called it follows DateTime.UtcNow.
/// </summary>
public class NetSyncClock
{
	private TimeSpan _offset = TimeSpan.Zero;
	
	public DateTime NowTime
	{
		get { return DateTime.UtcNow + _offset; }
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
		_offset = pServerUtc - DateTime.UtcNow;
	}
}
