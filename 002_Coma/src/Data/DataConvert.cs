namespace Coma.Data
{
	/// <summary>
	/// Named by the stages' using alias DC; nothing is called on it.
	/// </summary>
	public static class DataConvert
	{
	}
}

namespace Coma.Data.UIManagement
{
	/// <summary>
	/// Named by BookClearEffect's using alias UMM; nothing is called on it.
	/// </summary>
	public static class UIMessageManager
	{
	}
}
