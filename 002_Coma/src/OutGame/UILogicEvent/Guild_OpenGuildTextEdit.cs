namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 길드 공지 or 길드 설명 팝업을 열 때
	/// </summary>
	public struct Guild_OpenGuildTextEdit : EventData
	{
		/// <summary>
		/// false, 공지작성 팝업이고 true면 설명작성 팝업
		/// </summary>
		public bool isComment;

		/// <summary>
		/// Ctor
		/// </summary>
		public Guild_OpenGuildTextEdit(bool isComment)
		{
			// False opens the notice editor; true opens the description editor.
			this.isComment = isComment;
		}
	}
}
