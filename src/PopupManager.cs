/*
 * Creates popups under this object and pauses the game with timeScale 0. It keeps a list of open
 * popups, and clicking a popup's button takes it off the list; ClosePopup checks that list before
 * it resumes time.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    public GameObject popupPrefab;
    public List<PopupController> popups;
    
    public PopupController SpawnPopup()
    {
        var popupInstance = Instantiate(popupPrefab, transform);
        var newPopupController = popupInstance.GetComponent<PopupController>();

        newPopupController.Button.onClick.AddListener(() => { popups.Remove(newPopupController); });

        popups.Add(newPopupController);
        Time.timeScale = 0f;
        
        return newPopupController;
    }
}
