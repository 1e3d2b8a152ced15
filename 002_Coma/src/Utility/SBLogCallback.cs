/*
 * Mirrors Unity log messages into an NGUI text list found by name at Start, wrapping each message
 * in a color tag chosen by its log type. Until Start has run, or when no object of that name
 * exists, AddMessage, ClearMessage and the log callback do nothing. The label found by name only
 * has its font size set.
 */
using UnityEngine;

namespace Coma.Utility {
	public class SBLogCallback : MonoBehaviour {
		void Start() {
			Init ();
		}

		private UITextList						textList;
		private UILabel							textListLabel;

		public string							UITextListName		= "LogcallbackTextList";
		public string							UILabelName			= "LogcallbackLabel";

		/// <summary>
		/// NGUI color markup prefixes; each message is closed with [-], which restores the previous
		/// color.
		/// </summary>
		public string							LogColor			= "[ffffff]";
		public string							WarningColor		= "[ffff66]";
		public string							ErrorColor			= "[a00000]";
		public string							ExceptionColor		= "[ff0000]";
		public string							AssertColor			= "[ff0000]";

		public void ClearMessage() {
			if( textList ) {
				textList.Clear();
			}
		}

		public void AddMessage(string msg) {
			if( textList ) {
				textList.Add( msg );
			}
		}

		public void Hide() {
		}


		
		private void Init() {
			// GameObject.Find only sees active objects, so the list and label must be active when
			// Start runs.
			GameObject textListGO		= GameObject.Find( UITextListName );
			if( textListGO ) {
				textList				= textListGO.GetComponent<UITextList>();
			} else {
				textList				= null;
			}

			GameObject textLabelGO		= GameObject.Find( UILabelName );
			if( textLabelGO ) {
				textListLabel			= textLabelGO.GetComponent<UILabel>();
			} else {
				textListLabel			= null;
			}

			if( textListLabel ) {
				textListLabel.fontSize	= 20;
			}

			Application.RegisterLogCallback( new Application.LogCallback( customLogCallback ) );
		}


		private void customLogCallback(string condition, string stackTrace, LogType type) {
			if ( textList == null )
				return;

			// Only the condition text is listed; stackTrace is dropped.
			switch( type ) {
			case LogType.Log:
				textList.Add( LogColor + condition + "[-]" );
				break;
			case LogType.Warning:
				textList.Add( WarningColor + condition + "[-]" );
				break;
			case LogType.Error:
				textList.Add( ErrorColor + condition + "[-]" );
				break;
			case LogType.Exception:
				textList.Add( ExceptionColor + condition + "[-]" );
				break;
			case LogType.Assert:
				textList.Add( AssertColor + condition + "[-]" );
				break;
			}
		}
	}
}
