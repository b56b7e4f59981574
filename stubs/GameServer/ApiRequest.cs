// Stand-in for the game server's request reading (server not available here): the form fields of one API call
// (key=value, key[]=v, key[k]=v), the caller's pid and the HMAC-SHA1 signature check of the wire format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public class ApiRequest
	{
		readonly List<KeyValuePair<string, string>> fields;

		public ApiRequest(string apiName, string form)
		{
			ApiName = apiName;
			fields = ParseForm(form);
		}

		public string ApiName { get; private set; }

		public IList<KeyValuePair<string, string>> Fields { get { return fields.AsReadOnly(); } }

		public long Pid { get { return GetLong("pid"); } }

		public string Signature { get { return Get("sig"); } }

		public bool Has(string key)
		{
			return fields.Any(f => f.Key == key);
		}

		public string Get(string key, string fallback = null)
		{
			foreach (var f in fields) {
				if (f.Key == key) {
					return f.Value;
				}
			}
			return fallback;
		}

		public long GetLong(string key, long fallback = 0)
		{
			long value;
			string s = Get(key);
			return s != null && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		// key[]=v1&key[]=v2, in order.
		public List<string> GetList(string key)
		{
			string name = key + "[]";
			return fields.Where(f => f.Key == name).Select(f => f.Value).ToList();
		}

		public List<long> GetLongList(string key)
		{
			var list = new List<long>();
			foreach (string s in GetList(key)) {
				long value;
				if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
					list.Add(value);
				}
			}
			return list;
		}

		// key[k1]=v1&key[k2]=v2.
		public Dictionary<string, string> GetDict(string key)
		{
			var dict = new Dictionary<string, string>();
			string prefix = key + "[";
			foreach (var f in fields) {
				if (f.Key.StartsWith(prefix, StringComparison.Ordinal) && f.Key.EndsWith("]", StringComparison.Ordinal) && f.Key.Length > prefix.Length + 1) {
					dict[f.Key.Substring(prefix.Length, f.Key.Length - prefix.Length - 1)] = f.Value;
				}
			}
			return dict;
		}

		// True when sig is the HMAC-SHA1 (key: uuid) of "ApiName?" + every other field, unescaped, ordered by key.
		public bool IsSignedBy(string uuid)
		{
			string sig = Signature;
			if (string.IsNullOrEmpty(uuid) || string.IsNullOrEmpty(sig)) {
				return false;
			}
			string message = ApiName + "?" + string.Join("&", fields.Where(f => f.Key != "sig")
				.OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value));
			string expected = HmacSha1Hex(uuid, message);
			return CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(sig.ToLowerInvariant()));
		}

		public static string HmacSha1Hex(string key, string message)
		{
			byte[] hash = HMACSHA1.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(message));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		static List<KeyValuePair<string, string>> ParseForm(string form)
		{
			var list = new List<KeyValuePair<string, string>>();
			if (string.IsNullOrEmpty(form)) {
				return list;
			}
			foreach (string part in form.TrimStart('?').Split('&')) {
				if (part.Length == 0) {
					continue;
				}
				int eq = part.IndexOf('=');
				string key = eq < 0 ? part : part.Substring(0, eq);
				string value = eq < 0 ? string.Empty : part.Substring(eq + 1);
				list.Add(new KeyValuePair<string, string>(unescape(key), unescape(value)));
			}
			return list;
		}

		static string unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
