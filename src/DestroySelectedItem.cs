/*
 * Destroys the TransformParent object of the currently selected ObjectTouchControler item, and
 * does nothing when no item is selected.
 */
using UnityEngine;

public class DestroySelectedItem : MonoBehaviour
{
   public void DestroySelectedIte()
    {
        Debug.Log("a");
        if (ObjectTouchControler.SelectedItem!=null)
        {
            Destroy(ObjectTouchControler.SelectedItem.GetComponent<ObjectTouchControler>().TransformParent);
        }
    }
}
