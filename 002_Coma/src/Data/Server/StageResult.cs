namespace Coma.Data.Server
{
	/// <summary>
	/// What a stage's end (or a continue) reports, sent AES-encrypted: the stage key of the start
	/// reply, the result (StageResultType) and the play time in seconds.
	/// </summary>
	public class StageResult
	{
		public string stk;
		public int result;
		public int time;
	}
}
