using UnityEngine;

/// <summary>
/// On the touchable part of a placed sticker: a touch selects it, and a drag moves the whole
/// sticker on the ground plane while GameManager.isAbleToMove.
/// </summary>
public class ObjectTouchControler : MonoBehaviour
{
    public static GameObject SelectedItem;
    public GameObject TransformParent;//(Assign In Editor) the sticker's root

    void OnMouseDown()
    {
        SelectedItem = gameObject;
    }

    void OnMouseDrag()
    {
        if (!GameManager.isAbleToMove)
            return;
        //**same plane and depth as DropIconOnRoot places stickers at
        float z = Camera.main.WorldToScreenPoint(Vector3.zero).z;
        Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z));
        TransformParent.transform.position = new Vector3(p.x, 0.0f, p.z);
    }
}
