/*
 * Serializable holder for one test device id.
 */
using UnityEngine;

[System.Serializable()]
public class AdShowTestDevice
{
	public string DeviceId = string.Empty;
	
	public AdShowTestDevice(string DeviceId)
		{ this.DeviceId = DeviceId; }
}
