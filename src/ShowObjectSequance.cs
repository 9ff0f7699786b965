using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowObjectSequance : MonoBehaviour {

	//**Add this to an Empty GameObject with this script attaced

	//** A list of Objects to display in the order they are set in the editor
	public List<ObjectToDisplay> objecttodisplay;

    //** A Simple Container For Setting Objects And set waiting times 
    [System.Serializable]
	public class ObjectToDisplay
	{
		public GameObject Object;//**Objec to be shown (Drag  and Drop from the Hirearchy)
		public float Length;//**Time to wait after Display the Object
	}

    /// <summary>
    /// Runs as a coroutine: shows entries in list order, one at a time, and the last stays visible
    /// afterwards.
    /// </summary>
    IEnumerator Start()
	{
		//**Go through each Object in list one by one
		foreach(ObjectToDisplay go in objecttodisplay)
		{
			//**Turn of any Previous objects
			HideRest();
			//** Turn on the next Object to show
			go.Object.SetActive (true);
			//**Wait to display for a duration
			yield return new WaitForSeconds(go.Length);
		}
}

	//**Turn of previous objects
	public void HideRest()
	{
		// Every entry is hidden, including the one about to be shown.
		foreach(ObjectToDisplay ob in objecttodisplay)
		{
			ob.Object.SetActive(false);
		}
	}
}
