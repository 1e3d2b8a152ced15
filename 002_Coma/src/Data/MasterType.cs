namespace Coma.Data
{
	/// <summary>
	/// Master.type and Core.type; the names key the Master.Type.* texts and type sprites.
	/// </summary>
	public enum MasterType
	{
		None = 0,
		Attack = 1,
		Magic = 2,
		Support = 3,
		Defense = 4,
		Allround = 5,
	}

	/// <summary>
	/// Core.use1Type to use3Type. The master type limits are one above the MasterType values.
	/// </summary>
	public enum CoreLimit
	{
		Grade = 1,
		Attack = 2,
		Magic = 3,
		Support = 4,
		Defense = 5,
		Allround = 6,
		MasterID = 7,
	}

	/// <summary>
	/// Core.type for a core that any master type may use.
	/// </summary>
	public enum ItemSubType2
	{
		ALL = 0,
	}
}
