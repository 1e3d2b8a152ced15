namespace Coma.Game.NodeTree.Logic
{
	/// <summary>
	/// Sent by CoreSplash when its animation has played; it ends the wait of WaitForSplash.
	/// </summary>
	public struct CoreSplashFinished : EventData
	{
	}
}
