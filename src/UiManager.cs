/*
 * Switches among the edit, AR camera and share panels, showing exactly one of them, and sets
 * GameManager.isAbleToMove for each mode.
 */
using UnityEngine;

public class UiManager : MonoBehaviour
{
    public GameObject EditUI;
    public GameObject ArUI;
    public GameObject ShareUI;
    public GameManager gameManager;
    public GameObject BackEditUI_Button;
    public GameObject SettingsEditUi_Button;

    public void SwitchToEditUI()
    {
        GameManager.isAbleToMove = true;
      
        NGUITools.SetActive (EditUI, true);
        NGUITools.SetActive (ArUI, false);
        NGUITools.SetActive (ShareUI, false);

        // Entering edit mode deletes every sticker placed before.
        gameManager.DeleteAllStickers();
    }

    public void SwitchToCamUI()
    {
        // Entering camera mode resets the sticker allowance to 15.
        GameManager.NumberOfStickersLeft = 15;
        GameManager.isAbleToMove = false;
      
        NGUITools.SetActive (EditUI, false);
        NGUITools.SetActive (ArUI, true);
        NGUITools.SetActive (ShareUI, false);
    }
    
    public void SwitchToShareUI()
    {
        GameManager.isAbleToMove = true;
        
        NGUITools.SetActive (EditUI, false);
        NGUITools.SetActive (ArUI, false);
        NGUITools.SetActive (ShareUI, true);
    }
}
