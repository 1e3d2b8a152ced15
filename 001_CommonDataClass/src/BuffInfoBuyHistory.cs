/*
 * Records purchases of a buff key: date and purchase count.
 */
using System;

namespace CommonDataClass
{
	public class BuffInfoBuyHistory
	{
		public long buffKey;
		public DateTime buyDate;
		public int count;

		public BuffInfoBuyHistory() { }
	}
}
