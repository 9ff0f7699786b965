using UnityEngine;

public class HideOnClick : MonoBehaviour {
    //**Add this Script to The Object that you would like to be hidden or take in objetcs to be hidden/shown

    //**List Of Gameobjects to be Hidden
    public GameObject[] ObjectsToHide;
    //** List of GameObjects to be shown
    public GameObject[] ObjectToShow;
     
    //**If the objects to show are already shown, hide them instead
    public bool AutoHide=false;
	/// <summary>
	/// When set, only the children of the first ObjectsToHide entry are hidden, not the entry
	/// itself.
	/// </summary>
	public bool hideCildren;

	//** Hide One Object in Array Index 0
    public void HideOneObject()
	{
		ObjectsToHide[0].SetActive(false);
	}
    public void ShowObject()
    {
		// Only the first entry's activeSelf is checked, so ObjectToShow must not be empty.
		if(ObjectToShow[0].activeSelf && AutoHide == true)//**Is it already enabeld
        {
			foreach(GameObject obj in ObjectToShow)//**Hide it
				NGUITools.SetActive (obj, false); 
          return;//**Odn't do any more
        }
		if(hideCildren)
		HideChildren(ObjectsToHide[0]);//**hide all the children of the first object to hide
		if(!hideCildren)
		foreach (GameObject ob in ObjectsToHide)//**go through all the ObjectToHide
			NGUITools.SetActive (ob,false); 
	

		// Runs after hiding, so an object in both arrays ends up shown.
		foreach (GameObject shows in ObjectToShow)//**go through all the Objct to show
			NGUITools.SetActive (shows, true); 
    }

	public void HideChildren(GameObject go)
	{
		foreach(Transform child in go.transform)
		{
			NGUITools.SetActive(child.gameObject, false); 
		}
	}

	
	
 }
