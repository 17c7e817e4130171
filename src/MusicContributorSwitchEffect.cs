/*
 * Sets a music contributor's mood from a per-state array and skips this in multiplayer when
 * flagged; the contributor is released on destroy.
 */
using UnityEngine;

public class MusicContributorSwitchEffect : MonoBehaviour, ISwitchEffect {
		
		public MusicMood[] moodsPerState;

		private MusicContributor contributor;
		public bool inactiveInMultiplayer;
		private void Start(){
				contributor = new MusicContributor();
		}
	
		public void SetState(int state, SwitchUser switchUser){
			if (inactiveInMultiplayer && BaseMultiplayerManager.instance.preferredPlayerCount > 1) {return;}
			contributor.interest = moodsPerState[state];
		}

		private void OnDestroy(){contributor.OnDestroy();}
}
