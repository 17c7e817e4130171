/*
 * Restores a switch's state from saved game data. Awake writes the loaded value straight into
 * currentState without calling SetState, and if reloadEvent is named, that event re-reads the save
 * and applies it through SetState with no user.
 */
using UnityEngine;

public class SavedSwitchState : MonoBehaviour
{
	[Header("Loads a saved switch state")]
	public SwitchSystem switchSystem;
	public string saveKey;

	public bool useBool;
	public int falseState;
	public int trueState = 1;
	[Tooltip("The array corresponds to the read state, the value is the write state")]
	public int[] customMapping;

	public bool logVerbose;


	public string reloadEvent;

	public void Awake()
	{

		int state = GetState();

		if ( logVerbose )
		{
			Debug.Log( "loading switch state for: " + switchSystem + " using state: " + state );
		}
		switchSystem.currentState = state;
	}


	void Start()
	{
		if ( ! string.IsNullOrEmpty( reloadEvent ) )
		{
			SwitchEventManager.AddListener( reloadEvent, new SwitchEvent( Reload ) );
		}
	}

	/// <summary>
	/// Three modes, checked in order: useBool maps the bool to trueState or falseState; a non-empty
	/// customMapping uses the saved int as an index, so mapping {0, 2, 2} turns saved 1 into state
	/// 2; otherwise the saved int is the state.
	/// </summary>
	int GetState()
	{
		int state;
		if ( useBool )
		{
			bool boolValue = SaveGameData.GetBoolValue( saveKey );

			if ( logVerbose )
			{
				Debug.Log( "bool value for " + saveKey + " is " + boolValue );
			}

			if ( boolValue )
			{
				state = trueState;
			}
			else
			{
				state = falseState;
			}

		}
		else if ( customMapping.Length != 0 )
		{
			int intValue = SaveGameData.GetIntValue( saveKey );

			if ( intValue >= customMapping.Length )
				Debug.LogWarning( "" + this + " hasn't got a custom mapping for " + intValue );

			state = customMapping[intValue];

			if ( logVerbose )
			{
				Debug.Log( "" + this + "using custom mapping for state." + state );
			}
		}
		else
		{
			state = SaveGameData.GetIntValue( saveKey );

			if ( logVerbose )
			{
				Debug.Log( "int value for " + saveKey + " is " + state );
			}
		}
		return state;
	}

	void Reload()
	{
		switchSystem.SetState( GetState(), null );
	}
}
