using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// OnPointerClick fires only with an EventSystem in the scene and a raycast target on this object.
/// </summary>
public class HideWindowOnClick : MonoBehaviour, IPointerClickHandler {

	// Window to hide
	[SerializeField]
	private GameObject m_objectToHide;

	//** hides UI window
	private void HideWindow () 
	{
		m_objectToHide.SetActive (false);
	}

	//** In-built Function for when ui element is clicked, we pass obeject to hide via the prefab
	public void OnPointerClick (PointerEventData eventData)
	{
		
		HideWindow ();
	}

}
