// Stand-in for the NGUI UI kit: only the members the app's scripts call, in the global
// namespace as NGUI has them.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    protected virtual void OnDrag(Vector2 delta)
    {
        var p = transform.localPosition;
        transform.localPosition = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
    }

    protected virtual void OnDragDropRelease(GameObject surface) { }
}

public static class NGUITools
{
    public static void Destroy(Object obj) => Object.Destroy(obj);

    public static void SetActive(GameObject go, bool state) => go.SetActive(state);
}

// Lays the active children out in a row, 100 apart.
public class UIGrid : MonoBehaviour
{
    public void Reposition()
    {
        var i = 0;
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(100 * i++, 0, 0);
    }
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
}

public class UIButton : MonoBehaviour
{
    public Color defaultColor = new Color(1f, 1f, 1f);
}

// Plays straight to the end: PlayReverse puts the object back at its from position.
public class TweenPosition : MonoBehaviour
{
    public Vector3 from;

    public void PlayReverse() => transform.localPosition = from;
}
