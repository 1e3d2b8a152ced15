/*
 * Plays a ticker of broadcast messages through a typewriter label, giving notices priority over
 * player activity messages. Events feed two queues, and ShowNext starts playback only when
 * stopped. _ShowNext takes a notice first if any, and the typewriter's finish schedules the next
 * message after messageTerm seconds. reset hides the object and cancels any pending call, while
 * ignoreEffectFinish keeps finishes raised during reset or restart from scheduling anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Coma;
using Coma.Utility;
using Coma.Game.GUI;
using Coma.Data;

namespace Coma.OutGame
{
	/// <summary>
	/// 전역 메시지를 출력합니다.
	/// </summary>
	public class GlobalMessage : MonoBehaviour
	{
		private enum MessageState
		{
			Stopped,
			PlayingSystem,
			PlayingNormal,
		}

		/// <summary>
		/// 등록된 메시지 갯수가 maxSize보다 넘칠 경우에는 가장 오래된 데이터를 지우게 됩니다.
		/// </summary>
		public int maxSize = 10;
		/// <summary>메시지의 지연 시간을 지정합니다.</summary>
		public float messageTerm = 2.0f;
		
        UILabel label;
        TypewriterEffect effect;

		/// <summary>
		/// True whenever a finish from the effect must not advance the queue. It is lowered only
		/// right after a new message has been restarted.
		/// </summary>
		bool ignoreEffectFinish = true;

		Queue<string> messagesSystem = new Queue<string>();
		Queue<Event.GlobalMessage> messagesNormal = new Queue<Event.GlobalMessage>();

		MessageState messageState;

        #region MonoBehaviour

		void Start()
		{
			EventManager.Add<Event.GlobalMessage>(OnGlobalMessage);
			EventManager.Add<Event.Notice>(OnNotice);

            label = transform.FindComponent<UILabel>("Scroll View/Label", true);
            effect = transform.FindComponent<TypewriterEffect>("Scroll View/Label", true);

            EventDelegate.Set(effect.onFinished, OnFinishedScroll);

			reset();
		}
        
		void OnDestroy()
		{
			EventManager.Remove(this);
		}

        #endregion

        bool hasNextMessage()
        {
			return hasNextMessageSystem() || hasNextMessageNormal();
        }
		bool hasNextMessageSystem()
		{
			return messagesSystem.Count > 0;
		}
		bool hasNextMessageNormal()
		{
			return messagesNormal.Count > 0;
		}
		
		void OnFinishedScroll()
		{
			if(ignoreEffectFinish) return;

			Invoke("_ShowNext", messageTerm);
		}

		/// <summary>
		/// 시스템 메시지 추가.
		/// </summary>
		/// <param name="text">Message.</param>
		void AddSystemMessage(string text)
		{
			if(string.IsNullOrEmpty(text)) return;

			messagesSystem.Enqueue(text);

			// A notice cuts off a running activity message, which was already dequeued and is
			// dropped. A running notice is left to finish, and the new one waits.
			if(messageState == MessageState.PlayingNormal)
			{
				reset();
			}

			ShowNext();
		}

		/// <summary>
		/// 각종 전역 메시지 추가 
		/// </summary>
		/// <param name="data">글로벌 메세지 데이터</param>
		void AddNormalMessage(Event.GlobalMessage data)
		{
			// Only CharGet, ItemGet and ItemUpgrade are queued, and other types are ignored.
			switch(data.type)
			{
				case "CharGet":
					break;
				case "ItemGet":
					break;
				case "ItemUpgrade":
					break;
				default:
					return;
			}

			// The oldest waiting messages are dropped after enqueuing, so with maxSize 10 an
			// eleventh message evicts the first.
			messagesNormal.Enqueue(data);

			while(messagesNormal.Count > maxSize) messagesNormal.Dequeue();

			ShowNext();
		}
		void ShowNext()
		{
			if(messageState != MessageState.Stopped) return;

			_ShowNext();
		}
		void _ShowNext()
		{
			// With both queues empty the ticker stops and hides itself.
			if(!hasNextMessage())
			{
				if(messageState != MessageState.Stopped)
				{
					reset();
				}

				return;
			}

			string text = string.Empty;

			if(hasNextMessageSystem())
			{
				messageState = MessageState.PlayingSystem;
				text = messagesSystem.Dequeue();
			}
			else if(hasNextMessageNormal())
			{
				messageState = MessageState.PlayingNormal;
				text = convertNormalMessage(messagesNormal.Dequeue());
			}

			gameObject.SetActive(true);

			label.text = text;

			// The flag brackets the restart so any finish raised by ResetToBeginning is ignored.
			ignoreEffectFinish = true;
			effect.ResetToBeginning();
			ignoreEffectFinish = false;
		}

		public void CloseMessage()
		{
			reset();
			messagesSystem.Clear();
			messagesNormal.Clear();
		}

		void reset()
		{
			messageState = MessageState.Stopped;
			ignoreEffectFinish = true;
			CancelInvoke("_ShowNext");
			
			gameObject.SetActive(false);
			effect.Finish();
			label.text = string.Empty;
		}

		string convertNormalMessage(Event.GlobalMessage data)
		{
			string result;
			string visitAccountText = UIURLLabel.MakeVisitAccountText(data.who);

			// what holds colon-separated integers, so "105:3:7" gives wht = {105, 3, 7}. CharGet
			// and ItemGet read two entries and ItemUpgrade reads three, and a non-numeric part
			// throws.
			int[] wht = System.Array.ConvertAll(data.what.Split(':'), input => int.Parse(input));

			if(data.type == "CharGet")
			{
				result = Localization.Format("UI.SpeakerMessage.GetMaster", visitAccountText,  Localization.Get(Coma.Data.Master.Get(wht[0]).name), wht[1], GetContentsNameFromServer(data.where));
			}
			else if(data.type == "ItemGet")
			{
				result = Localization.Format("UI.SpeakerMessage.GetItem", visitAccountText, UIURLLabel.MakeItemText(wht[0], wht[1], 1), GetContentsNameFromServer(data.where));
			}
			else if(data.type == "ItemUpgrade")
			{
				result = Localization.Format("UI.SpeakerMessage.ItemUpgrade", visitAccountText, UIURLLabel.MakeItemText(wht[0], wht[1], wht[2]), wht[1]);
			}
			else
			{
				return null;
			}			
			return result;
		}

		void OnGlobalMessage(Event.GlobalMessage data)
		{
			AddNormalMessage(data);
		}
		void OnNotice(Event.Notice data)
		{
			AddSystemMessage(data.text);
		}
		string GetContentsNameFromServer(string key)
		{
			// Maps a server key to localized text through ContentsName.serverMsg, or returns empty
			// when no row matches.
			ContentsName data = ContentsName.Find(e => e.serverMsg.Equals(key));

			if(data != null)
			{
				return Localization.Get(data.local);
			}

			return string.Empty;
		}
    }
}
