/*
 * Keeps Int32, Int64 or float values in memory only in XOR-masked form, and adds helpers that turn
 * objects into bytes and back through one shared BinaryFormatter and MemoryStream. Secure<T> picks
 * its byte converters once per type in the static constructor. Each instance draws a random mask
 * twice the value's size and stores the value XORed with both mask halves, so Get undoes the same
 * XOR. Implicit conversions let a Secure<T> be assigned from and read as a plain T.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;

public static class SecureHelper
{
	public static readonly System.Random random = new System.Random();
	public static readonly BinaryFormatter formatter = new BinaryFormatter();
	/// <summary>
	/// Both helper methods reuse this one stream, rewinding it before each use instead of
	/// allocating a new one.
	/// </summary>
	public static readonly MemoryStream stream = new MemoryStream();
	public static Byte[] ToBytes(object value)
	{
		// Clearing the length drops bytes left by an earlier call, so ToArray returns only this
		// object's serialized form.
		stream.Seek(0, SeekOrigin.Begin);
		stream.SetLength(0);
		formatter.Serialize(stream, value);
		return stream.ToArray();
	}
	public static object ToObject(Byte[] bytes)
	{
		stream.Seek(0, SeekOrigin.Begin);
		stream.Write(bytes, 0, bytes.Length);
		stream.Seek(0, SeekOrigin.Begin);
		return formatter.Deserialize(stream);
	}
}

public struct Secure<T>
{
	static readonly int ValueSize;
	static Func<T, Byte[]> ToBytesFunction;
	static Func<Byte[], T> FromBytesFunction;
	Byte[] buffer;
	Byte[] mask;
	public Secure(T value)
	{
		buffer = new byte[ValueSize];
		// There are two mask halves of ValueSize bytes each, and a byte is stored as value ^
		// mask[i] ^ mask[i + ValueSize]. For example, a value byte of 0x05 with masks 0x0F and
		// 0x30 is stored as 0x3A, and 0x3A ^ 0x0F ^ 0x30 gives back 0x05.
		mask = new byte[ValueSize * 2];
		SecureHelper.random.NextBytes(mask);
		Set(value);
	}
	static Secure()
	{
		// ValueSize is the marshalled size, for example 4 bytes for Int32 and float and 8 for
		// Int64. Only these three types get converters.
		ValueSize = Marshal.SizeOf(typeof(T));
		Type type = typeof(T);
		// The double cast through object lets a Func for the concrete type be stored in the
		// generic Func<T,...> field, which C# will not convert directly.
		if (type == typeof(Int32))
			ToBytesFunction = (Func<T, Byte[]>)(object)new Func<Int32, Byte[]>(ToBytes);
		else if (type == typeof(Int64))
			ToBytesFunction = (Func<T, Byte[]>)(object)new Func<Int64, Byte[]>(ToBytes);
		else if (type == typeof(float))
			ToBytesFunction = (Func<T, Byte[]>)(object)new Func<float, Byte[]>(ToBytes);
		if (type == typeof(Int32))
			FromBytesFunction = (Func<Byte[], T>)(object)new Func<Byte[], int>(ToInt);
		else if (type == typeof(Int64))
			FromBytesFunction = (Func<Byte[], T>)(object)new Func<Byte[], long>(ToLong);
		else if (type == typeof(float))
			FromBytesFunction = (Func<Byte[], T>)(object)new Func<Byte[], float>(ToFloat);
	}
	static Byte[] ToBytes(Int32 value) { return BitConverter.GetBytes(value); }
	static Byte[] ToBytes(Int64 value) { return BitConverter.GetBytes(value); }
	static Byte[] ToBytes(float value) { return BitConverter.GetBytes(value); }
	static Int32 ToInt(Byte[] value) { return BitConverter.ToInt32(value, 0); }
	static Int64 ToLong(Byte[] value) { return BitConverter.ToInt64(value, 0); }
	static float ToFloat(Byte[] value) { return BitConverter.ToSingle(value, 0); }
	void Set(T value)
	{
		Byte[] bytes = ToBytesFunction(value);
		for (int i = 0; i < ValueSize; ++i)
			buffer[i] = (Byte)(bytes[i] ^ mask[i] ^ mask[i + ValueSize]);
	}
	public T Get()
	{
		// A default-constructed struct has no arrays, so it reads as default(T).
		if (buffer == null || mask == null)
			return default(T);
		Byte[] bytes = new byte[ValueSize];
		for (int i = 0; i < ValueSize; ++i)
			bytes[i] = (Byte)(buffer[i] ^ mask[i] ^ mask[i + ValueSize]);
		return FromBytesFunction(bytes);
	}
	public void Log()
	{
		if (buffer == null || mask == null)
			return;
		string name = typeof(T).Name;
		T value = Get();
		T origin = FromBytesFunction(buffer);
		string key = BitConverter.ToString(mask).Replace("-", string.Empty);
		string signed = BitConverter.ToString(buffer).Replace("-", string.Empty);
	}
	public static implicit operator T (Secure<T> _this) { return _this.Get(); }
	public static implicit operator Secure<T> (T value) { return new Secure<T>(value); }
}
