using Xunit;

public class EnumExtensionsTests
{
	[System.Flags]
	enum Bits { A = 1, B = 2, C = 4 }

	[Fact]
	public void HasFlagNeedsEveryBitOfTheFlag()
	{
		Assert.True(EnumExtensions.HasFlag(Bits.A | Bits.B, Bits.B));
		Assert.False(EnumExtensions.HasFlag(Bits.A | Bits.C, Bits.A | Bits.B));
		Assert.Throws<System.ArgumentException>(() => EnumExtensions.HasFlag(Bits.A, System.DayOfWeek.Monday));
	}
}
