/*
 * Turns event payload objects into bytes with one shared BinaryFormatter and back. The formatter
 * is built lazily with a binder that resolves every type named in the stream and throws a
 * SerializationException for any type that cannot be found or is not allowed. Unity vector and
 * rotation values travel as serializable copies with implicit conversions both ways.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace Coma
{
	public class EventDataFormatter : Singleton<EventDataFormatter>
	{
		private static BinaryFormatter formatter = null;
		public static BinaryFormatter instance
		{
			get
			{
				if (formatter == null)
				{
					formatter = new BinaryFormatter();
					formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
					formatter.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
					formatter.FilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
					formatter.Binder = new EventDataBinder();
				}
				return formatter;
			}
		}

		private class EventDataBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// The name pair comes from the stream; with FormatterAssemblyStyle.Simple the
				// assembly name is written without version details.
				Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
				if (type == null || !IsAllowed(type))
				{
					throw new SerializationException(string.Format("Type {0} is not allowed in event data.", typeName));
				}
				return type;
			}

			/// <summary>
			/// Arrays are judged by element type, and generics by every argument as well as the
			/// type itself; delegates are refused. From the core library only primitives, enums, a
			/// few value types, Nullable and the System.Collections namespaces pass; anything else
			/// must come from this class's own assembly. So List&lt;int&gt; is accepted, while
			/// List&lt;System.Action&gt; fails on its argument.
			/// </summary>
			private static bool IsAllowed(Type type)
			{
				if (type.IsArray) { return IsAllowed(type.GetElementType()); }
				if (typeof(Delegate).IsAssignableFrom(type)) { return false; }
				if (type.IsGenericType)
				{
					foreach (Type argument in type.GetGenericArguments())
					{
						if (!IsAllowed(argument)) { return false; }
					}
				}
				if (type.Assembly == typeof(object).Assembly)
				{
					return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
						|| type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
						|| (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
						|| type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic";
				}
				return type.Assembly == typeof(EventData1).Assembly;
			}
		}
	}

	[Serializable]
	public class EventData1
	{
		/// <summary>
		/// The binder admits only core-library types and types from this assembly, so Unity vectors
		/// are carried in this form.
		/// </summary>
		[Serializable]
		public class Vector3
		{
			public float x, y, z;

			public static implicit operator EventData1.Vector3(UnityEngine.Vector3 e)
			{
				return new EventData1.Vector3 {x = e.x, y = e.y, z = e.z};
			}
			
			public static implicit operator UnityEngine.Vector3(EventData1.Vector3 e)
			{
				return new UnityEngine.Vector3(e.x, e.y, e.z);
			}
		}

		[Serializable]
		public class Quaternion
		{
			public float x, y, z, w;

			public static implicit operator EventData1.Quaternion(UnityEngine.Quaternion e)
			{
				return new EventData1.Quaternion {x = e.x, y = e.y, z = e.z, w = e.w};
			}

			public static implicit operator UnityEngine.Quaternion(EventData1.Quaternion e)
			{
				return new UnityEngine.Quaternion(e.x, e.y, e.z, e.w);
			}
		}

		public byte[] Serialize()
		{
			MemoryStream stream = new MemoryStream();
			EventDataFormatter.instance.Serialize(stream, this);
			return stream.ToArray();
		}

		/// <summary>
		/// Returns a new object graph and leaves this instance untouched; callers cast the result.
		/// </summary>
		public object Deserialize(byte[] buffer)
		{
			MemoryStream stream = new MemoryStream(buffer);
			return EventDataFormatter.instance.Deserialize(stream);
		}
	}
}
