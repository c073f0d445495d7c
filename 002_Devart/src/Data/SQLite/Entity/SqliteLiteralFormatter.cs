/*
 * Formats date, time, binary and GUID values as SQLite literal text for the shared literal
 * generator. Dates and times are wrapped in SQLite's datetime, strftime or time functions around
 * zero-padded text. Binaries become X'..' blob literals. GUIDs follow the manifest setting: either
 * text from the base formatter or a blob of the GUID's bytes.
 */
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Text;

namespace Devart.Data.SQLite.Entity
{
	internal class SqliteLiteralFormatter : LiteralGenerator
	{
		private SQLiteProviderManifest manifest;

		public SqliteLiteralFormatter(SQLiteProviderManifest providerManifest)
		{
			SetManifest(providerManifest);
		}

		internal override string FormatDateTime(object value, int precision)
		{
			DateTime dateTime = (DateTime)value;
			StringBuilder stringBuilder = new StringBuilder(120);
			// The millisecond part picks the form: 250 ms gives strftime with %f and a .250
			// suffix, while a whole-second value gives datetime with seconds only. Ticks below a
			// millisecond are dropped, and precision is not used.
			if (dateTime.Millisecond != 0)
			{
				stringBuilder.Append("strftime(\'%Y-%m-%d %H:%M:%f\', \'");
				stringBuilder.Append(string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond));
				stringBuilder.Append("\')");
			}
			else
			{
				stringBuilder.Append("datetime(\'");
				stringBuilder.Append(string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second));
				stringBuilder.Append("\')");
			}
			return stringBuilder.ToString();
		}

		internal override string FormatTime(object value, int precision)
		{
			StringBuilder stringBuilder = new StringBuilder(64);
			stringBuilder.Append("time(\'");
			TimeSpan timeSpan = (TimeSpan)value;
			// Only hours, minutes, seconds and milliseconds are written, so a TimeSpan of one day
			// and two hours prints as 02:00:00.000 and the days part is lost.
			stringBuilder.Append(string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds));
			stringBuilder.Append("\')");
			return stringBuilder.ToString();
		}

		internal override string FormatBinary(object value, int precision)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// The hex text from ToHexString is wrapped as X'...', SQLite's blob literal syntax.
			stringBuilder.Append("X\'");
			byte[] bytes = (byte[])value;
			stringBuilder.Append(LiteralGenerator.ToHexString(bytes));
			stringBuilder.Append("\'");
			return stringBuilder.ToString();
		}

		internal override string FormatGuid(object value, int precision)
		{
			Guid guid = (Guid)value;
			// When NonBinaryGuid is off the GUID is written as a 16-byte blob in ToByteArray
			// order rather than in the base format.
			if (GetManifest().GetNonBinaryGuid())
			{
				return base.FormatGuid(guid, precision);
			}
			return FormatBinary(guid.ToByteArray(), precision);
		}

		private SQLiteProviderManifest GetManifest()
		{
			return manifest;
		}

		private void SetManifest(SQLiteProviderManifest value)
		{
			manifest = value;
		}
	}
}
