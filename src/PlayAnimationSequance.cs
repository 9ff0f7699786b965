using UnityEngine;
using System.Collections.Generic;

public class PlayAnimationSequance : MonoBehaviour {

	//Add this Script Next To an GameObject with an Animator Component
	int CurrentAnim;//**Number of Anims Curently Playing
	public List<AnimContainer> Container;//**Create an Animation Container That has a string to get clip name and a float to get Length

    [System.Serializable]
	public class AnimContainer
	{
		public string AnimToPlay;
		public float AnimLength;
	}

	//**Play The Next Animation Set in the Container to be played
	public void PlayNextAnim()
	{
		// CurrentAnim starts at 0, so the first call plays entry 1; indices wrap both ways.
		CurrentAnim++;
		if(CurrentAnim > Container.Count-1)
			CurrentAnim=0;

		// Needs an Animator on this object; AnimLength is never read here.
		this.GetComponent<Animator>().Play(Container[CurrentAnim].AnimToPlay);

	}

	//**Play The Previous Animation Set in the Container to be played
	public void PlayPreviousAnim()
	{
		CurrentAnim--;
		if(CurrentAnim == -1)
			CurrentAnim=Container.Count-1;

		this.GetComponent<Animator>().Play(Container[CurrentAnim].AnimToPlay);
	}
}
