/*
 * Checks JSON files against HMAC-SHA1 hashes listed in config_signature.json before parsing them.
 * The constructor queues the loading of that table on the TaskQueue, so EnqueueLoadJson tasks
 * queued later run after it. On a mismatch a popup is shown and task.Next is not called, so the
 * queue stops there.
 */
using System.Text;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Collections;
using Donuts.Common;
using Donuts.Datas;

public class ConfigSignature {
	const string Key="YOUR_SIGNATURE_KEY";
	TaskQueue task;
	Dictionary<string, string> dic = new Dictionary<string,string>();

	public ConfigSignature(TaskQueue task) {
		this.task = task;
		task.EnqueueLoadText("config_signature.json", text => {
			foreach (IDictionary map in Json.Parse(text)["signature"] as IList) {
				foreach (object key in map.Keys) {
					dic.Add((string)key, (string)map[key]); // 2重に書き込みしたら例外で落ちるがほっとく
				}
			}
		});
	}
	public void EnqueueLoadJson<T>(Func<string> fileNameGetter, Action<T> callback = null) {
		task.Enqueue(() => {
			// The name is read when the task runs, not when it is queued.
			string fileName = fileNameGetter();
			SingletonMonoBehaviour<ResourceManager>.Instance.LoadText(fileName + ".json", (text) => {
				// The dictionary indexer throws KeyNotFoundException when the file has no entry in
				// the table.
				if (dic[fileName + ".json"] != getHash(text)) {
					SimplePopup.OkMessageWindow(MessageID.JsonSignatureError);
				} else {
					T hoge = Json.Parse<T>(text);
					if (callback != null) {
						callback(hoge);
					}
					task.Next();
				}
			});
		});
	}
	string getHash(string str) {
		using (var hmacSHA1 = new HMACSHA1(Encoding.UTF8.GetBytes(Key))) {
			var hash = hmacSHA1.ComputeHash(Encoding.UTF8.GetBytes(str));
			var result = new StringBuilder();
			foreach (byte b in hash) {
				// Two lowercase hex digits per byte, so the 20-byte SHA1 hash becomes 40
				// characters.
				result.Append(String.Format("{0,0:x2}", b));
			}
			return result.ToString();
		}
	}
}
