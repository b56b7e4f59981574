// Stand-in for the game server's tutorial API (server not available here): a new player's tutorial step (the game's
// TutorialKind) kept in GameState and moved on by tutorial/chara, tutorial/name, tutorial/type and tutorial/end.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Handlers
	{
		// TutorialKind: the favourite character (the first step), the prologue and name, the type scenario, the type.
		const long TutorialSelectCharacter = 40, TutorialPrologue = 1, TutorialSelectTypeAdv = 2, TutorialSelectType = 3;

		partial void addAccount()
		{
			Table["tutorial/chara"] = tutorialChara;
			Table["tutorial/name"] = tutorialName;
			Table["tutorial/type"] = tutorialType;
			Table["tutorial/end"] = tutorialEnd;
		}

		// The answers' tutorial part (NetworkModel.Tutorial).
		static JsonObject tutorial(PlayerState p)
		{
			return new JsonObject { ["tutorialFlg"] = p.InTutorial, ["tutorialId"] = p.TutorialStep };
		}

		// The tutorial's later steps (TutorialKind), each moved on by the request that the step's screen sends when the
		// player has done it: the path, the step it moves from and the next. The answer then carries the next step.
		static readonly (string Path, long From, long To)[] TutorialMoves = {
			("story/select", TutorialSelectType, 4), ("story/preparation", 4, 16), ("unit/edit", 16, 17), ("story/result", 17, 18),
			("live/main", 18, 31), ("live/guest", 31, 32), ("live/unit", 32, 33), ("live/start", 33, 34), ("live/result", 34, 35),
			("gacha/main", 35, 20), ("gacha/result", 20, 21),
		};

		// Wraps the paths of TutorialMoves (after every group has added its paths).
		void addTutorialMoves()
		{
			foreach (var move in TutorialMoves) {
				Func<ApiRequest, JsonObject> handler = Table[move.Path];
				// The step moves before the answer is made (the next step's screen may differ), back if the request fails.
				Table[move.Path] = r => {
					PlayerState p = state.Find(r.Pid);
					bool moves = p != null && p.InTutorial && p.TutorialStep == move.From;
					if (moves) {
						p.TutorialStep = move.To;
					}
					try {
						JsonObject answer = handler(r);
						if (moves) {
							answer["tutorial"] = tutorial(p);
						}
						return answer;
					} catch (ApiError) {
						if (moves) {
							p.TutorialStep = move.From;
						}
						throw;
					}
				};
			}
		}

		static void moveTutorial(PlayerState p, long from, long to)
		{
			if (p.InTutorial && p.TutorialStep == from) {
				p.TutorialStep = to;
			}
		}

		// tutorial/chara (ResTutorialCharacterSelect): a card of the chosen character (its first of the lowest rarity) joins the
		// player. The answer leaves the step to the next login (the client plays the step's scenario after it).
		JsonObject tutorialChara(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long characterId = r.GetLong("characterId");
			var ids = server.Master == null ? new List<object[]>()
				: server.Master.Rows("SELECT card_id FROM m_card WHERE character_id = $id AND delete_flg = 0 ORDER BY rarity_id, card_id LIMIT 1", ("$id", characterId));
			if (ids.Count == 0) {
				throw new ApiError(ApiError.BadRequest, "No card of character " + characterId + ".");
			}
			long cardId = Convert.ToInt64(ids[0][0]);
			CardState card = state.AddCard(p, cardId, cardStats(cardId));
			moveTutorial(p, TutorialSelectCharacter, TutorialPrologue);
			return new JsonObject {
				["userStatus"] = new JsonObject { ["cardNum"] = p.Cards.Count },
				["userCardList"] = new JsonArray(userCard(card)),
			};
		}

		// tutorial/name (ResTutorialPlayerName): the player's name.
		JsonObject tutorialName(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			string name = r.Get("userName", string.Empty).Trim();
			if (name.Length == 0) {
				throw new ApiError(ApiError.BadRequest, "No name.");
			}
			p.Name = name;
			moveTutorial(p, TutorialPrologue, TutorialSelectTypeAdv);
			return new JsonObject { ["tutorial"] = tutorial(p) };
		}

		// tutorial/type (ResTutorialPlayerType): the player's type (a CardType).
		JsonObject tutorialType(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long type = r.GetLong("userTypeId");
			if (type < 1 || type > 5) {
				throw new ApiError(ApiError.BadRequest, "No type " + type + ".");
			}
			p.TypeId = (int)type;
			moveTutorial(p, TutorialSelectTypeAdv, TutorialSelectType);
			return new JsonObject { ["tutorial"] = tutorial(p) };
		}

		// tutorial/end (ResTutorialEnd): the tutorial is over.
		JsonObject tutorialEnd(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			p.InTutorial = false;
			return new JsonObject { ["tutorial"] = tutorial(p) };
		}
	}
}
