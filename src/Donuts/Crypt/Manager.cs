// Stand-in for the framework's Crypt.Manager (save data, ".enc" resources): it hides nothing and leaves data as it is.
// No decoder or encoder of the real scheme is written; values turn into plain bytes and back, so saves round-trip.
using System;
using System.Text;

namespace Donuts.Crypt
{
	public static class Manager
	{
		public static byte[] Encrypt<T>(T value)
		{
			return ToBytes(value);
		}

		/// <summary>
		/// `scheme` switches between forms of the real scheme; nothing is hidden here, so it changes nothing.
		/// </summary>
		public static T Decrypt<T>(byte[] data, bool scheme = true)
		{
			return (T)FromBytes(data, typeof(T));
		}

		static byte[] ToBytes(object value)
		{
			switch (value)
			{
				case null: return new byte[0];
				case byte[] bytes: return bytes;
				case string s: return Encoding.UTF8.GetBytes(s);
				case int i: return BitConverter.GetBytes(i);
				case float f: return BitConverter.GetBytes(f);
				default: throw new NotSupportedException("Crypt.Manager cannot write " + value.GetType());
			}
		}

		static object FromBytes(byte[] data, Type type)
		{
			if (type == typeof(byte[])) return data;
			if (type == typeof(string)) return Encoding.UTF8.GetString(data);
			if (type == typeof(int)) return BitConverter.ToInt32(data, 0);
			if (type == typeof(float)) return BitConverter.ToSingle(data, 0);
			throw new NotSupportedException("Crypt.Manager cannot read " + type);
		}
	}
}
