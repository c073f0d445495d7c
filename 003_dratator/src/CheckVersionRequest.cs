/*
 * Holds a version-check request as settable properties with no logic of its own; strings left
 * unset stay null and numbers stay zero.
 */
using System;

namespace dratator;

public class CheckVersionRequest
{
	public byte ProtocolVersion { get; set; }
	public int Major { get; set; }
	public int Minor { get; set; }
	public int Country { get; set; }
	public int ProductFlag { get; set; }
	public string Cid { get; set; }
	public string LicenseKey { get; set; }
	public OperatingSystem OperatingSystem { get; set; }
	public DateTime CheckRequestDate { get; set; }
}
