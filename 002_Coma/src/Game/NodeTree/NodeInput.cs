using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree
{
	/// <summary>
	/// Port type of a node that gives one value.
	/// </summary>
	public interface IValue<T>
	{
		T value { get; }
	}

	/// <summary>
	/// Port type of a node that gives a list of values.
	/// </summary>
	public interface IValues<T>
	{
	}

	/// <summary>
	/// Port type that takes a value of any type.
	/// </summary>
	public interface IValue
	{
	}

	/// <summary>
	/// Port type of a node that gives a list whose length can be read.
	/// </summary>
	public interface IArray
	{
		int length { get; }
	}

	/// <summary>
	/// Port types that take the connected node itself rather than a value of it.
	/// </summary>
	public interface IDummy
	{
	}

	public interface IDummy<T>
	{
	}

	/// <summary>
	/// A number as the nodes pass it around: made from a float or an int, read back as either (an
	/// int drops the fraction).
	/// </summary>
	[Serializable()]
	public struct Number
	{
		float number;

		public Number(float number)
		{
			this.number = number;
		}

		public float ToFloat()
		{
			return number;
		}

		/// <summary>
		/// The fraction is dropped toward zero, so 2.9 gives 2 and -2.9 gives -2.
		/// </summary>
		public int ToInt()
		{
			return (int)number;
		}

		public override string ToString()
		{
			return number.ToString();
		}

		public static implicit operator Number(float value)
		{
			return new Number(value);
		}

		public static implicit operator float(Number value)
		{
			return value.number;
		}

		public static implicit operator int(Number value)
		{
			return value.ToInt();
		}

		// Compared as floats, so an interval of 0.5 is over 0 rather than cut down to 0 first.
		public static bool operator >(Number a, Number b)
		{
			return a.number > b.number;
		}

		public static bool operator <(Number a, Number b)
		{
			return a.number < b.number;
		}
	}

	/// <summary>
	/// An input port of a node. While source is set the value comes from that node: from its field
	/// named by output, or from the node's own value when output is empty. A list gives its first
	/// element to ToValue, and a single value gives a list of one to ToValues.
	/// </summary>
	[Serializable()]
	public class NodeInput
	{
		public Node source;
		public string output;

		public T ToValue<T>()
		{
			var value = Read();
			var list = value as IList;
			if (list != null && !(value is T))
				value = list.Count > 0 ? list[0] : null;

			return Convert<T>(value);
		}

		public List<T> ToValues<T>()
		{
			var values = new List<T>();
			var value = Read();
			var list = value as IList;
			if (list != null)
			{
				foreach (var element in list)
					values.Add(Convert<T>(element));
			}
			else if (value != null)
			{
				values.Add(Convert<T>(value));
			}
			return values;
		}

		/// <summary>
		/// The raw value; an input that is not connected gives null here, and its constant in the
		/// typed inputs.
		/// </summary>
		protected virtual object Read()
		{
			if (source == null)
				return null;

			if (string.IsNullOrEmpty(output))
				return source.GetValue();

			var field = source.GetType().GetField(output);
			return field != null ? field.GetValue(source) : null;
		}

		static T Convert<T>(object value)
		{
			if (value is Number)
				value = ((Number)value).ToFloat();

			if (value is T)
				return (T)value;

			if (value == null)
				return default(T);

			var type = typeof(T);
			if (type == typeof(Number) && value is IConvertible)
				return (T)(object)new Number(System.Convert.ToSingle(value));

			// A component stands for its object, e.g. an actor where a location is asked for.
			var component = value as Component;
			var gameObject = component != null ? component.gameObject : value as GameObject;
			if (gameObject != null && type == typeof(GameObject))
				return (T)(object)gameObject;
			if (gameObject != null && type == typeof(Transform))
			{
				var transform = gameObject.transform;
				return (T)(object)new Transform(transform.position, transform.rotation, transform.localScale);
			}

			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			{
				try
				{
					return (T)System.Convert.ChangeType(value, type);
				}
				catch (FormatException)
				{
				}
			}
			return default(T);
		}
	}

	[Serializable()]
	public class NodeInputNumber : NodeInput
	{
		/// <summary>
		/// The value while no node is connected.
		/// </summary>
		public float constant;

		public NodeInputNumber() { }

		public NodeInputNumber(float constant)
		{
			this.constant = constant;
		}

		public Number value { get { return ToValue<Number>(); } }

		protected override object Read()
		{
			return source != null ? base.Read() : constant;
		}
	}

	[Serializable()]
	public class NodeInputString : NodeInput
	{
		public string constant;

		public String value { get { return ToValue<String>(); } }

		protected override object Read()
		{
			return source != null ? base.Read() : constant;
		}
	}

	[Serializable()]
	public class NodeInputBool : NodeInput
	{
		public bool constant;

		public Boolean value { get { return ToValue<Boolean>(); } }

		protected override object Read()
		{
			return source != null ? base.Read() : constant;
		}

		public static implicit operator NodeInputBool(bool constant)
		{
			var input = new NodeInputBool();
			input.constant = constant;
			return input;
		}
	}

	[Serializable()]
	public class NodeInputObject : NodeInput
	{
		public UnityEngine.Object constant;

		protected override object Read()
		{
			return source != null ? base.Read() : constant;
		}
	}

	public static class NodeInputExtensions
	{
		/// <summary>
		/// The values of every input of the array, in its order.
		/// </summary>
		public static List<T> ToValues<T>(this NodeInput[] inputs)
		{
			var values = new List<T>();
			if (inputs != null)
			{
				foreach (var input in inputs)
					values.AddRange(input.ToValues<T>());
			}
			return values;
		}
	}
}
