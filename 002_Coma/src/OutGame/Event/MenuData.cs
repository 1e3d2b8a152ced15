/*
 * An entry set in the inspector that pairs an event menu type with its icon name and content
 * object.
 */
using Coma.UI.Component;
using System;
using UnityEngine;

namespace Coma.OutGame.Event
{
	[Serializable]
	public class MenuData
	{
		[Tooltip("타입")]
		public EventMenuType type;
		[Tooltip("아이콘")]
		public string icon;
		[Tooltip("내용")]
		public GameObject content;
	}
}
