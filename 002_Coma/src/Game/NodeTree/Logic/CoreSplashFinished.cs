namespace Coma.Game.NodeTree.Logic
{
	/// <summary>
	/// Event that ends the wait of WaitForSplash.
	/// </summary>
	public class CoreSplashFinished
	{
	}
}
