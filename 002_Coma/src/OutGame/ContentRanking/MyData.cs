namespace Coma.OutGame.ContentRanking
{
	/// <summary> 나의 순위 데이터 </summary>
	public class MyData
	{
		/// <summary>
		/// The server value is zero-based; MyRanking adds 1 before showing it.
		/// </summary>
		public int ranking;
		public int score;

    }
}
