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
		// Undoes the pause that SpawnPopup sets; closing any one popup resumes the game even if
		// others are still open.
		Time.timeScale = 1f;
		Destroy(gameObject);
	}
}
