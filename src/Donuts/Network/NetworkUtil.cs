using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Donuts.Network
{
	public static class NetworkUtil
	{
		/// <summary>
		/// Triple DES, CBC mode, PKCS7 padding. key: its UTF-8 bytes (16 or 24); iv: Base64 of 8 bytes;
		/// encrypted: Base64 of the cipher text. Returns the UTF-8 plain text.
		/// </summary>
		public static string DecryptByTripleDES(string key, string iv, string encrypted)
		{
			using (TripleDES des = TripleDES.Create()) {
				des.Key = Encoding.UTF8.GetBytes(key);
				byte[] plain = des.DecryptCbc(Convert.FromBase64String(encrypted), Convert.FromBase64String(iv), PaddingMode.PKCS7);
				return Encoding.UTF8.GetString(plain);
			}
		}

		/// <summary>
		/// A parameter value as the server reads it: invariant culture, bools as true/false.
		/// </summary>
		internal static string FormatValue(object value)
		{
			if (value == null) {
				return string.Empty;
			}
			if (value is bool) {
				return (bool)value ? "true" : "false";
			}
			if (value is Enum) {
				return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
			}
			if (value is float) {
				return ((float)value).ToString("R", CultureInfo.InvariantCulture);
			}
			if (value is double) {
				return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// key=value pairs joined by '&amp;'; escaped for a form body or query, or raw for signing.
		/// </summary>
		internal static string JoinPairs(IEnumerable<KeyValuePair<string, string>> pairs, bool escape)
		{
			return string.Join("&", pairs.Select(p => escape
				? Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)
				: p.Key + "=" + p.Value));
		}

		/// <summary>
		/// Lower-case hex HMAC-SHA1 of message, keyed by key (both UTF-8).
		/// </summary>
		internal static string HmacSha1Hex(string key, string message)
		{
			using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key))) {
				byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(message));
				var sb = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash) {
					sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
				}
				return sb.ToString();
			}
		}
	}
}
