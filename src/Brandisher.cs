/*
 * Each frame, reads the held prop's custom brandish clip, puts it into the jukebox under a
 * one-handed or two-handed placeholder name, and sets the matching animator bool. Both bools are
 * cleared when nothing with a clip is held.
 */
using UnityEngine;

public class Brandisher 
{

	public Brain brain;
	const string placeholderBrandishTwoHanded = "placeholderBrandishTwoHanded";
	const string placeholderBrandishOneHanded = "placeholderBrandishOneHanded";
	const string paramBrandishTwoHanded = "BrandishTwoHanded";
	const string paramBrandishOneHanded = "BrandishOneHanded";
	AnimationClip currentOneHandedClip;
	AnimationClip currentTwoHandedClip;

	public Brandisher(Brain brain)
	{
		this.brain = brain;
	}

	public void Update()
	{
		bool BrandishTwoHanded = false;
		bool BrandishOneHanded = false;
		if(brain.holder.holding && brain.holder.holding.customBrandishSettings.animation)
		{
			AnimationClip brandishAnim = brain.holder.holding.customBrandishSettings.animation;
			if(brain.holder.holding.customBrandishSettings.twoHanded)
			{
				BrandishTwoHanded = true;
				// SetClip runs only when the clip changes; the cached clip for each slot avoids
				// setting it again every frame.
				if(brandishAnim != currentTwoHandedClip)
				{
					brain.body.jukebox.SetClip(placeholderBrandishTwoHanded, brain.holder.holding.customBrandishSettings.animation);
					currentTwoHandedClip = brandishAnim;
				}
			}
			else
			{
				BrandishOneHanded = true;
				if(brandishAnim != currentOneHandedClip)
				{
					brain.body.jukebox.SetClip(placeholderBrandishOneHanded, brain.holder.holding.customBrandishSettings.animation);
					currentOneHandedClip = brandishAnim;
				}
			}
		}

		// Both bools are written every frame, and at most one of them is true.
		brain.myAnimator.SetBool(paramBrandishOneHanded, BrandishOneHanded);
		brain.myAnimator.SetBool(paramBrandishTwoHanded, BrandishTwoHanded);
	}
}
