using UnityEngine;

public class PopulateScrollStickers : MonoBehaviour {

	public GameObject IconTmp;//(Prefab in Assign In Editor make it a grey or oting that cant be seen during run time)
	private GameObject ObjectToInsitate;//(No need to assign this will bee set at run time)
	public UIGrid uiGrid;//(Assign In Editor)
	/// <summary>
	/// The loop runs i from 1 to HowManyIcons, so 5 gives icons 001 to 005; names keep three digits.
	/// </summary>
	public int HowManyIcons;//(Now of Sockets to Instance)

	//**Run this function to populate the scroll view of stickers
	public void PopulateFromResources()
	{
		//**go through the list of stickers
		for (int i = 1; i <= HowManyIcons; i++)
		{
			//**instantiate in the prefab in
			GameObject newIcon = Instantiate(IconTmp, IconTmp.transform.position, IconTmp.transform.rotation);
			//**name the icon after its sticker, DropIconOnRoot loads the prefab by this name
			newIcon.name = i.ToString("000");
			//**set the prefabs parent
			newIcon.transform.parent = IconTmp.transform.parent;
			//**set the prefabs scale
			newIcon.transform.localScale = IconTmp.transform.localScale;
			//**Load from Resource folder the file names 00'i' to get prefab to instance
			if(Resources.Load("Prefabs/"+newIcon.name) !=null)
			{
				// Set only when that prefab exists; otherwise the clone keeps the template's
				// value.
				newIcon.GetComponent<DropIconOnRoot>().PrefabToInstance = Resources.Load("Prefabs/"+newIcon.name) as GameObject;
			}
			//**Load from Resource folder the file names 00'i' to get Icon png to use
			newIcon.GetComponent<UISprite>().spriteName = newIcon.name;
			//**make sure all the icons are in the scroll view
			uiGrid.Reposition();
		}
		//**deactivate the current prefab icon since its a filler object
		NGUITools.SetActive (IconTmp,false); 

	}
}
