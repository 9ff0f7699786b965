using UnityEngine;

/// <summary>
/// Icon that places a sticker when dropped on the UI root or clicked, and only while
/// GameManager.NumberOfStickersLeft is above zero.
/// </summary>
public class DropIconOnRoot : UIDragDropItem
{
	public GameObject PrefabToInstance;//(Assign In Editor)
	public Transform StickerParent;//(Assign In Editor)
	public Camera camn;//(Assign In Editor)

	private string ObjectToinst;//(Private is a String to get  Name from GameObkect)

	[HideInInspector]
	public bool isDownloadAssetBundle;

	[HideInInspector]
	public string AssetName;

	[HideInInspector]
	public string GroupName;



	// Use this for initialization
	void Start () {
	
		// Cloned icons carry "(Clone)" in their name, so it is stripped to get the prefab name
		// loaded from Resources/Prefabs.
		ObjectToinst = this.gameObject.name.Replace("(Clone)",string.Empty);
	}

	protected override void OnDrag (Vector2 delta)
	{
		//**when drag if the number of stickers has been reached then don't drag
		if(GameManager.NumberOfStickersLeft <= 0)
			return;
		//**else call the base drag
		base.OnDrag (delta);
	}


	//** run this if drag is released so call the function that instantiates the model at hit position and passes var
	protected override void OnDragDropRelease (GameObject surface)
	{
		// Only a drop on the object named "UI Root" places a sticker; a drop anywhere else removes
		// the icon.
		if(surface.name == "UI Root")
		{
			if(isDownloadAssetBundle)
				DropIcon(true,true);
			else
				DropIcon(false,true);
		}
		else
		{
			NGUITools.Destroy (this.gameObject);
		}
	}

	//** OnClick event passed in the UI to run code when icon is clicked
	public void OnClick()
	{
		if(isDownloadAssetBundle)
			DropIcon(true,false);
		else
			DropIcon(false,false);
	}

	// Instantiate at position where icon was dropped
	private void DropIcon(bool isFromBundle, bool isDragged)
	{
		// With no stickers left nothing is created: a dragged icon is still removed, a clicked one
		// stays.
		if(GameManager.NumberOfStickersLeft <= 0)
		{
			if(isDragged)
				NGUITools.Destroy (this.gameObject);
			return;
		}
		Debug.Log("Creating new One");
		// Screen depth of the world origin, so the unprojected point lies at the origin's distance
		// from the camera.
		float z = Camera.main.WorldToScreenPoint (Vector3.zero).z;
		Vector3 p=Vector3.zero;
		if(isDragged)//**Get position in front of camera and at Z axis editor prefab has been created at
			p =Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z));
		else if(!isDragged)
			p =Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, z));

		// Y is forced to 0, so every sticker sits on the ground plane.
		Vector3 newpos = new Vector3(p.x,0.0f,p.z);
		GameObject sticker = Instantiate(Resources.Load("Prefabs/"+ObjectToinst), newpos, Quaternion.identity) as GameObject;
		// decrease number of stickers left
		GameManager.NumberOfStickersLeft-- ;
		sticker.SetActive(true);//**Make sure its enabled
		sticker.transform.parent = StickerParent;//**set the current object to the sticker parent

		//**destroy the icon we have just used
		if(isDragged)
			NGUITools.Destroy (this.gameObject);
	}
}
