using System;
using Coma.Network;

namespace Coma.Utility
{
	/// <summary>
	/// The text helpers that measure against the server's clock.
	/// </summary>
	public static partial class ZENMETORTextUtil
	{
		/// <summary>
		/// How long ago the UTC time was, e.g. "3 hours ago" with TimeFormat.Before.
		/// </summary>
		public static void setElapsedTime(UILabel label, DateTime utcTime, TimeFormat format = TimeFormat.None)
		{
			setText(label, spanFormat(NetworkManager.Instance.ServerUtcNow - utcTime, format));
		}

		public static void setRemainTime(UILabel label, DateTime utcEndTime, TimeFormat format = TimeFormat.None, string endText = null)
		{
			setText(label, calculateRemainTime(utcEndTime, format, endText));
		}

		/// <summary>
		/// The time left until the UTC end time; once it has passed, endText when one is given.
		/// </summary>
		public static string calculateRemainTime(DateTime utcEndTime, TimeFormat format = TimeFormat.None, string endText = null)
		{
			TimeSpan remain = utcEndTime - NetworkManager.Instance.ServerUtcNow;
			if (remain <= TimeSpan.Zero && endText != null)
			{
				return endText;
			}
			return spanFormat(remain, format);
		}
	}
}
