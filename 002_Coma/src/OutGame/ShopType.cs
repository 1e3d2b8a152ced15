namespace Coma.OutGame
{
	/// <summary>
	/// Store sections; each value is the Shop table's shopID of its goods.
	/// </summary>
	public enum ShopType
	{
		Summon = 1,
		Peri = 2,
		Gold = 3,
		Vip = 4,
		BloodStone = 5,
		RankingCoin = 6,
		MineJewel = 7,
		OAD = 8,
		Guild = 9,
	}
}
