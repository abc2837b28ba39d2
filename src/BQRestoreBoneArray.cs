/*
 * Each time it is enabled, looks up a deck bone for every configured pip pair and passes the
 * resulting array to the owner player's RestoreBones.
 */
using UnityEngine;

using UnityEngine.UI;

public class BQRestoreBoneArray : MonoBehaviour {

	public BQTutoMode_Classic.sTutorialplayerbone[]	restorebones;

	public BQTutoOwnerPlayer_Classic ownerplayer;

	private BQBoneDeck.Bone[] bones;

	public void OnEnable () {
		
		bones = new BQBoneDeck.Bone[restorebones.Length];
		
		for (int i=0; i<restorebones.Length; i++) {
			bones[i] = BQSingleton<BQBoneDeck>.Instance
				.GetBone(restorebones[i].uppip, restorebones[i].downpip);
		}
		
		ownerplayer.RestoreBones(bones);
	}
}
