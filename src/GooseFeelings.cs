/*
 * Each frame, shows the dragging emote only while the goose's dragger is strained.
 */
using UnityEngine;

public class GooseFeelings : MonoBehaviour
{
	private void Start()
	{
		goose = GetComponent<Goose>();
	}

	public void Update()
	{
		draggingEmoter.SetEnabled(goose.dragger.isStrained);
	}

	private Goose goose;

	public SingleEmoter draggingEmoter;
}
