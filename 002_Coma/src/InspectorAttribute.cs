/*
 * Marker attributes based on Unity's PropertyAttribute for classes, structs and fields; the
 * constructors keep none of their arguments, so only the attribute's presence and type reach
 * reflection.
 */
using UnityEngine;
using System;

namespace Coma
{
	public abstract class InspectorAttribute : PropertyAttribute
	{
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field)]
	public class CaptionAttribute : InspectorAttribute
	{
		public CaptionAttribute(string caption)
		{
		}
		public CaptionAttribute(string caption, string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field)]
	public class SelectorAttribute : InspectorAttribute
	{
		public SelectorAttribute(Type type)
		{
		}
		public SelectorAttribute(string caption, Type type)
		{
		}
		public SelectorAttribute(string caption, Type type, string tooltip)
		{
		}
	}
}
