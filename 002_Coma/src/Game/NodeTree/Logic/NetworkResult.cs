namespace Coma.Game.NodeTree.Logic
{
	/// <summary>
	/// How a download ended (SceneBase.GetWWWTexture).
	/// </summary>
	public enum NetworkResult
	{
		Success,
		Error,
		TimeOut,
	}
}
