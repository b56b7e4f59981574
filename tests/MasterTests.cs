using Xunit;

namespace Tests
{
	public class MasterTests
	{
		// The master database is built from the schema and seed rows that ship with the game; the game reads its
		// tables through MasterBase.
		[Fact]
		public void MasterTableIsReadThroughMasterBase()
		{
			Game.Start();
			Assert.Equal(999, KeyValueMaster.GetByPK("MaxPresentNum").Value);
			Assert.NotNull(CardMaster.GetByPK(1));
		}
	}
}
