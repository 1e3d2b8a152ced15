using System;

namespace Coma.Game.NodeTree
{
	/// <summary>
	/// The palette group that a node is listed under in the tree editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class NodeCategoryAttribute : Attribute
	{
		public string name;

		public NodeCategoryAttribute(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// A port type that a NodeInput field accepts. A field may accept several.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class ValueInputAttribute : Attribute
	{
		public Type type;

		public ValueInputAttribute(Type type)
		{
			this.type = type;
		}
	}

	/// <summary>
	/// A field that a NodeInput of another node reads by naming it in NodeInput.output.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class ValueOutputAttribute : Attribute
	{
		public Type type;

		public ValueOutputAttribute(Type type)
		{
			this.type = type;
		}
	}

	/// <summary>
	/// Shows a field in the editor only while the named field holds the given value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ValueVisibleAttribute : Attribute
	{
		public string field;
		public object value;

		public ValueVisibleAttribute(string field, object value)
		{
			this.field = field;
			this.value = value;
		}
	}

	public enum NodeConnectType
	{
		Head,	// takes the connection of the node before it
		Next,	// connects to the node that runs after it
	}

	/// <summary>
	/// How a node, or a Branch field of it, joins the chain in the tree editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
	public class NodeConnectAttribute : Attribute
	{
		public NodeConnectType type;

		public NodeConnectAttribute(NodeConnectType type)
		{
			this.type = type;
		}
	}
}
