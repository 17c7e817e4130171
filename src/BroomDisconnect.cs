/*
 * Splits a broom into stick and loose head on state 1 and rejoins it on state 0. For each handle
 * pair, any active goose dragging the handle that no longer applies is moved onto its counterpart,
 * so geese keep their grip across the change.
 */
using UnityEngine;

[System.Serializable]
public class BroomHandlePair
{
	public BeakHandle connectedHandle;

	public BeakHandle disconnectedHandle;
}

public class BroomDisconnect : MonoBehaviour, ISwitchEffect
{
	public BroomHandlePair[] broomHandlePairs;

	public Transform connectedBroomHead;
	public Transform disconnectedBroomhead;

	public Prop broomStick;
	public void SetState( int state, SwitchUser switchUser )
	{


		// The loose head is placed at the attached head's pose and starts at rest.
		if ( state == 1 ) 
		{
			disconnectedBroomhead.gameObject.SetActive( true );
			disconnectedBroomhead.transform.SetPositionAndRotation( connectedBroomHead.position, connectedBroomHead.rotation );
			disconnectedBroomhead.GetComponent<Rigidbody>().velocity = Vector3.zero;
			disconnectedBroomhead.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

			broomStick.dontReactToTugOfWar = true;
		}
		



		foreach(var pair in broomHandlePairs )
		{
			foreach(var goose in GameManager.instance.allGeese ) 
			{
				if ( goose.isActiveAndEnabled && goose.dragger.active )
				{
					if ( state == 0 )
					{
						IfNeededSwapHandle( goose, pair.disconnectedHandle, pair.connectedHandle );
					}
					else
					{
						IfNeededSwapHandle( goose, pair.connectedHandle, pair.disconnectedHandle );
					}
				}
			}
		}

		// Rejoining vanishes the loose head and, if something holds it, drops it and moves it
		// away.
		if ( state == 0 )
		{

			Prop prop = disconnectedBroomhead.GetComponent<Prop>();

			broomStick.dontReactToTugOfWar = false;

			prop.VanishExpected();
			if ( prop.heldBy != null )
			{
				prop.heldBy.Drop();
				prop.transform.position = Vector3.one * 100; // to force dropping in case it was stuck
			}
		}


		broomStick.rb.ResetCenterOfMass();
	}


	/// <summary>
	/// Only geese holding from are touched, and Drop comes before PickUp.
	/// </summary>
	void IfNeededSwapHandle( Goose goose, BeakHandle from, BeakHandle to )
	{
		if ( goose.dragger.handle == from )
		{
			goose.dragger.Drop();
			goose.dragger.PickUp( to );
		}
	}







}
