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

		static void moveTutorial(PlayerState p, long from, long to)
		{
			if (p.InTutorial && p.TutorialStep == from) {
				p.TutorialStep = to;
			}
		}

		// tutorial/chara (ResTutorialCharacterSelect): a card of the chosen character (its first in the master) joins the
		// player. The answer leaves the step to the next login (the client plays the step's scenario after it).
		JsonObject tutorialChara(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long characterId = r.GetLong("characterId");
			var ids = server.Master == null ? new List<object[]>()
				: server.Master.Rows("SELECT card_id FROM m_card WHERE character_id = $id AND delete_flg = 0 ORDER BY card_id LIMIT 1", ("$id", characterId));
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
