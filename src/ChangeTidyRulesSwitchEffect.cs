using UnityEngine;

/// <summary>
/// Replaces the tidy rules one character uses for one prop.
/// </summary>
public class ChangeTidyRulesSwitchEffect : MonoBehaviour, ISwitchEffect {

		public PropReference propReference;
		public FolkReference who;
		public KnowsPropTidyRules tidyRules;


		public void Start(){
				who.Initialize();
				propReference.Initialize();
		}

		public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
		public void SetState(int state, SwitchUser switchUser){
				if(specificState >= 0 && specificState != state){return;}
				
				// Only this character's view of the prop is changed; others keep their rules.
				who.brain.knows.GetKnowsProp(propReference.prop).tidyDecisions.tidyRules = tidyRules;
		}
}
