/*
 * Checks that Secure keeps int, long and float values through assignment and Get, and that default
 * reads zero.
 */
using Xunit;

namespace Coma.Tests
{
	public class SecureTests
	{
		[Fact]
		public void KeepsIntLongAndFloatThroughSetAndGet()
		{
			Secure<int> i = 12345;
			Secure<long> l = 9876543210L;
			Secure<float> f = 3.25f;
			Assert.Equal(12345, i.Get());
			Assert.Equal(9876543210L, l.Get());
			Assert.Equal(3.25f, f.Get());
			Assert.Equal(0, default(Secure<int>).Get());
		}
	}
}
