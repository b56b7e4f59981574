// Stand-in for the game server's master data (server not available here): the SQLite master file the game downloads
// (mst.7th), served as bytes, and read here for the few values answers take from it (cards, voices, levels).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace GameServer
{
	public partial class MasterStore : IDisposable
	{
		public const string FileName = "mst.7th";

		readonly string path;
		readonly bool owned;

		MasterStore(string path, byte[] bytes, bool owned)
		{
			this.path = path;
			this.owned = owned;
			Bytes = bytes;
		}

		// The file as the client downloads it.
		public byte[] Bytes { get; private set; }

		// An existing master file; null when there is none at path.
		public static MasterStore Open(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
				return null;
			}
			return new MasterStore(path, File.ReadAllBytes(path), false);
		}

		// A master file built by MasterDatabaseBuilder from the game's schema and the seed rows (<table>.csv) in
		// seedDirectory, in a temporary folder removed on Dispose; null when there is no schema file.
		public static MasterStore Build(string schemaSqlPath, string seedDirectory)
		{
			if (string.IsNullOrEmpty(schemaSqlPath) || !File.Exists(schemaSqlPath)) {
				return null;
			}
			string dir = Path.Combine(Path.GetTempPath(), "gameserver-master-" + Guid.NewGuid().ToString("N"));
			string dbPath = Path.Combine(dir, FileName);
			MasterDatabaseBuilder.Build(schemaSqlPath, dbPath, seedDirectory);
			return new MasterStore(dbPath, File.ReadAllBytes(dbPath), true);
		}

		public void Dispose()
		{
			if (owned) {
				try {
					Directory.Delete(Path.GetDirectoryName(path), true);
				} catch (IOException) {
				}
			}
		}

		// Master card ids that a new player may start with: cards not deleted and not material-only (role 0), in id order.
		public List<long> StarterCardIds(int count)
		{
			var ids = new List<long>();
			query("SELECT card_id FROM m_card WHERE delete_flg = 0 AND role = 0 ORDER BY card_id LIMIT $n", r => ids.Add(r.GetInt64(0)), ("$n", count));
			return ids;
		}

		public long CardCount()
		{
			long n = 0;
			query("SELECT COUNT(*) FROM m_card", r => n = r.GetInt64(0));
			return n;
		}

		// A card's level-1 HP and attack.
		public (long Hp, long Atk) CardStats(long cardId)
		{
			(long, long) stats = (0, 0);
			query("SELECT default_hp, default_attack FROM m_card WHERE card_id = $id", r => stats = (r.GetInt64(0), r.GetInt64(1)), ("$id", cardId));
			return stats;
		}

		public long CharacterOf(long cardId)
		{
			long id = 0;
			query("SELECT character_id FROM m_card WHERE card_id = $id", r => id = r.GetInt64(0), ("$id", cardId));
			return id;
		}

		// The lines a character says on MyPage: (type, message, file name, rate) of its voice master rows.
		public List<(long Type, string Message, string FileName, long Rate)> Voices(long characterId)
		{
			var list = new List<(long, string, string, long)>();
			query("SELECT type, message, file_name, rate FROM m_character_voice WHERE delete_flg = 0 AND character_id = $id ORDER BY character_voice_id",
				r => list.Add((r.GetInt64(0), r.IsDBNull(1) ? string.Empty : r.GetString(1), r.IsDBNull(2) ? string.Empty : r.GetString(2), r.GetInt64(3))), ("$id", characterId));
			return list;
		}

		// The friend limit of a player level (0 when the level has no row).
		public long MaxFriendNum(long level)
		{
			long n = 0;
			query("SELECT max_friend_num FROM m_user_level WHERE level = $level", r => n = r.GetInt64(0), ("$level", level));
			return n;
		}

		// The rows of a query with its values as parameters, each as its column values (NULL as null; a table or column
		// the file lacks reads as no rows).
		public List<object[]> Rows(string sql, params (string Name, object Value)[] parameters)
		{
			var rows = new List<object[]>();
			query(sql, r => {
				var row = new object[r.FieldCount];
				for (int i = 0; i < row.Length; i++) {
					row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
				}
				rows.Add(row);
			}, parameters);
			return rows;
		}

		// The player level that accumulated experience reaches (0 when no level row is reached).
		public long LevelOf(long exp)
		{
			long level = 0;
			query("SELECT level FROM m_user_level WHERE accumulate_exp <= $exp ORDER BY level DESC LIMIT 1", r => level = r.GetInt64(0), ("$exp", exp));
			return level;
		}

		// The charts of a difficulty: (chart id, music id), in id order.
		public List<(long ChartId, long MusicId)> Charts(long difficulty)
		{
			var list = new List<(long, long)>();
			query("SELECT chart_id, music_id FROM m_live_chart_new WHERE difficulty = $d ORDER BY chart_id", r => list.Add((r.GetInt64(0), r.GetInt64(1))), ("$d", difficulty));
			return list;
		}

		// The rewards of a day of a login bonus sheet: (reward type, reward id, number) of its detail rows.
		public List<(long Type, long Id, long Num)> LoginBonusRewards(long loginBonusId, long day)
		{
			var list = new List<(long, long, long)>();
			query("SELECT reward_type, reward_id, reward_num FROM m_login_bonus_detail WHERE delete_flg = 0 AND login_bonus_id = $id AND bonus_day = $day ORDER BY login_bonus_detail_id",
				r => list.Add((r.GetInt64(0), r.GetInt64(1), r.GetInt64(2))), ("$id", loginBonusId), ("$day", day));
			return list;
		}

		// Runs a query with its values as parameters; a table or column the file lacks reads as no rows.
		internal void query(string sql, Action<SqliteDataReader> onRow, params (string Name, object Value)[] parameters)
		{
			var builder = new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadOnly, Pooling = false };
			using (var connection = new SqliteConnection(builder.ToString())) {
				connection.Open();
				using (var command = connection.CreateCommand()) {
					command.CommandText = sql;
					foreach (var parameter in parameters) {
						command.Parameters.AddWithValue(parameter.Name, parameter.Value);
					}
					try {
						using (var reader = command.ExecuteReader()) {
							while (reader.Read()) {
								onRow(reader);
							}
						}
					} catch (SqliteException e) {
						Console.Error.WriteLine("master: " + e.Message);
					}
				}
			}
		}
	}
}
