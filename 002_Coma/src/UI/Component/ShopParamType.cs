using CommonDataClass;

namespace Coma.UI.Component
{
	/// <summary>
	/// The shop table's paramType01 codes that the store screens test.
	/// </summary>
	public static class SHOP_PARAM_TYPE
	{
		// Item goods, bought in a chosen quantity.
		public const int ITEM_COUNT = (int)GameResourceType.ITEM;
	}

	/// <summary>
	/// The shop table's subParamType conditions (1: ranking tier, 2: guild level).
	/// </summary>
	public static class SHOP_SUB_PARAM_TYPE
	{
		public const int ADVENTURE_RANK_GRADE = 1;
	}
}
