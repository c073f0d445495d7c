/*
 * Holds a statistics report as settable properties with no logic of its own: an identifier, the
 * operating system, version numbers, a year range and a set of counts.
 */
using System;

namespace dratator;

public class StatisticRequest
{
	public string Cid { get; set; }
	public OperatingSystem OperatingSystem { get; set; }
	public int Major { get; set; }
	public int Minor { get; set; }
	public int OpLogMinYear { get; set; }
	public int OpLogMaxYear { get; set; }
	public int CustomerCounter { get; set; }
	public int DeletedCustomerCounter { get; set; }
	public int ProductCounter { get; set; }
	public int DeletedProductCounter { get; set; }
	public int OpLogCounter { get; set; }
	public int ClosingCounter { get; set; }
	public int DepLogCounter { get; set; }
	public int InvoiceCounter { get; set; }
	public int InvoicePosCounter { get; set; }
	/// <summary>
	/// InvoiceSum is the only long field while every counter is an int, so a total above about 2.1
	/// billion still fits.
	/// </summary>
	public long InvoiceSum { get; set; }
}
