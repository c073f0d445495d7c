/*
 * Holds a version-check reply as settable properties; strings left unset stay null, both flags
 * stay false, and ServerDate stays DateTime.MinValue.
 */
using System;

namespace dratator;

public class CheckVersionResponse
{
	public string NewVersion { get; set; }
	public string DownloadUrl { get; set; }
	public string VersionInfo { get; set; }
	public bool IsImportant { get; set; }
	public bool IsMajorUpdate { get; set; }
	public DateTime ServerDate { get; set; }
}
