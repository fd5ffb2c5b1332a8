/*
 * Puts each of three fist upgrades in the shop into its owned state: each public method stops one
 * upgrade's button from being clicked, hides its graphic and availability label, and shows its
 * owned label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeShopController : MonoBehaviour
{
    public Button boxingGlovesButton;
    public TextMeshProUGUI boxingGlovesAvailableText;
    public TextMeshProUGUI boxingGlovesOwnedText;
    public int boxingGlovesPrice;

    public Button steelFistsButton;
    public TextMeshProUGUI steelFistsAvailableText;
    public TextMeshProUGUI steelFistsOwnedText;
    public int steelFistsPrice;

    public Button hulkFistsButton;
    public TextMeshProUGUI hulkFistsAvailableText;
    public TextMeshProUGUI hulkFistsOwnedText;
    public int hulkFistsPrice;

    public TextMeshProUGUI coinsAmount;
    
    
    /// <summary>
    /// Only sets flags, so calling it again after a purchase leaves the same state.
    /// </summary>
    public void DisableBoxingGlovesButton()
    {
        boxingGlovesButton.interactable = false;
        // Turning off the Image hides the button graphic itself rather than just tinting it as
        // non-interactable.
        boxingGlovesButton.GetComponent<Image>().enabled = false;
        boxingGlovesAvailableText.gameObject.SetActive(false);
        boxingGlovesOwnedText.gameObject.SetActive(true);
    }

    public void DisableSteelFistsButton()
    {
        steelFistsButton.interactable = false;
        steelFistsButton.GetComponent<Image>().enabled = false;
        steelFistsAvailableText.gameObject.SetActive(false);
        steelFistsOwnedText.gameObject.SetActive(true);
    }
    
    public void DisableHulkFistsButton()
    {
        hulkFistsButton.interactable = false;
        hulkFistsButton.GetComponent<Image>().enabled = false;
        hulkFistsAvailableText.gameObject.SetActive(false);
        hulkFistsOwnedText.gameObject.SetActive(true);
    }
}
