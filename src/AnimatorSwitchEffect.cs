/*
 * Drives an Animator parameter from a switch state: integer parameters get the state number,
 * triggers fire on each change, and float parameters get the per-state value from floatsPerState.
 */
using UnityEngine;

public class AnimatorSwitchEffect : MonoBehaviour, ISwitchEffect, ISwitchInitialEffect
{
	public Animator animator;
	public string animationParamater;
	public enum ParameterType { Integer, Trigger, Float }
	public ParameterType parameterType;
	/// <summary>
	/// Indexed by state number; state 2 sets the float to floatsPerState[2].
	/// </summary>
	public float[] floatsPerState;

	public void SetState( int stateNumber, SwitchUser switchUser )
	{
		if ( animator && animationParamater != null )
		{
			if ( parameterType == ParameterType.Integer )
				animator.SetInteger( animationParamater, stateNumber );
			else if ( parameterType == ParameterType.Trigger )
				animator.SetTrigger( animationParamater );
			else if ( parameterType == ParameterType.Float )
			{
				animator.SetFloat( animationParamater, floatsPerState[stateNumber] );
			}
		}

	}

	/// <summary>
	/// Applies the starting state without firing the trigger type.
	/// </summary>
	public void SetInitialState( int stateNumber, SwitchUser user )
	{
		if ( parameterType == ParameterType.Integer )
		{
			SetState( stateNumber, user );
		}
		else if ( parameterType == ParameterType.Float )
		{
			animator.SetFloat( animationParamater, floatsPerState[stateNumber] );
		}
	}
}
