using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupController : MonoBehaviour
{
	public Image Image;
	public TextMeshProUGUI Text;
	public Button Button;

	public void ClosePopup()
	{
		// Undoes the pause that SpawnPopup sets, once no other popup is still open.
		if (GameManager.Instance.uiController.PopupManager.popups.TrueForAll(popup => popup == this))
			Time.timeScale = 1f;
		Destroy(gameObject);
	}
}
