// Stand-in for the game server's tutorial command: finish_tutorial marks the account's tutorial done and pays its reward once.
using Sfs2X.Entities.Data;

namespace Server
{
	public partial class GameServer {
		partial void AddTutorialHandlers() {
			handlers["finish_tutorial"] = OnFinishTutorial;
		}

		// The first finish adds the seed's "tutorial" reward to the chips (a user-variable update); a later one pays 0.
		// The reply: reward (long) and is_tutorial_done (bool).
		private void OnFinishTutorial(Session s, ISFSObject data, ServerRoom room) {
			Account acc = s.Account;
			if (acc == null) {
				SendError(s, "finish_tutorial", "not logged in to the game zone");
				return;
			}
			long reward = acc.TutorialDone ? 0 : Num(Section("tutorial"), "reward", 0);
			acc.TutorialDone = true;
			if (reward > 0) {
				SFSObject chip = new SFSObject();
				chip.PutLong("value", acc.Vars.GetSFSObject("chip").GetLong("value") + reward);
				SFSObject vars = new SFSObject();
				vars.PutSFSObject("chip", chip);
				SetUserVars(acc, vars);
			}
			SFSObject reply = new SFSObject();
			reply.PutLong("reward", reward);
			reply.PutBool("is_tutorial_done", true);
			SendToUser(s, "finish_tutorial", reply);
		}
	}
}
