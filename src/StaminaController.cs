/*
 * Keeps a stamina value that AddStamina raises by staminaPerTap, capped at staminaMax. Every frame
 * it drains at a random per-second rate between the min and max, and HouseController refuses
 * punches while it is exactly 0. The fill bar tweens up on a gain and is pushed down each frame as
 * stamina drains. ShowNotEnoughStamina plays a single warning animation.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StaminaController : MonoBehaviour
{
    public float staminaMax;
    public float staminaPerTap;
    public float staminaDepletedPerSecondMin;
    public float staminaDepletedPerSecondMax;

    public float currentStamina;
    public Image staminaFill;
    public TextMeshProUGUI notEnoughStaminaText;
    public SpriteRenderer generatorEffect;

    private void Start()
    {
        staminaFill.fillAmount = 0;
        currentStamina = 0f;

        notEnoughStaminaText.gameObject.SetActive(false);
    }

    public void AddStamina()
    {
        // Clamped to staminaMax; the bar and the glow show the share of it.
        currentStamina = Mathf.Clamp(currentStamina + staminaPerTap, 0f, staminaMax);

        var sequence = DOTween.Sequence();
        // Both tweens target the same ratio: with max 100 and stamina 40, the bar fills to 0.4 and
        // the glow reaches alpha 0.4 over half a second, then the glow fades out in 0.2 seconds.
        sequence.Append(staminaFill.DOFillAmount(currentStamina / staminaMax, .5f));
        sequence.Join(generatorEffect.DOFade(currentStamina / staminaMax, .5f));
        sequence.Append(generatorEffect.DOFade(0, .2f));
    }

    public void ShowNotEnoughStamina()
    {
        // While the warning is still showing, further calls do nothing, so repeated clicks don't
        // restart the animation.
        if (!notEnoughStaminaText.gameObject.activeInHierarchy)
        {
            notEnoughStaminaText.gameObject.SetActive(true);

            var sequence = DOTween.Sequence();
            sequence.Append(notEnoughStaminaText.DOFade(0f, 0f));
            sequence.Append(notEnoughStaminaText.DOFade(1f, .3f));
            sequence.Append(notEnoughStaminaText.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), .5f));
            sequence.Append(notEnoughStaminaText.transform.DOScale(new Vector3(.8f, .8f, .8f), .5f));
            sequence.Append(notEnoughStaminaText.transform.DOScale(Vector3.one, .3f));
            sequence.Append(notEnoughStaminaText.DOFade(.3f, .3f));
            sequence.AppendCallback(() => notEnoughStaminaText.gameObject.SetActive(false));
        }
    }

    void Update()
    {
        var staminaToDecrease = Random.Range(staminaDepletedPerSecondMin, staminaDepletedPerSecondMax) * Time.deltaTime;
        // The upper bound is the current value, so a negative random rate can't raise stamina
        // here; the floor of 0 lets it reach exactly 0.
        currentStamina = Mathf.Clamp(currentStamina - staminaToDecrease, 0f, currentStamina);

        // Lowered every frame as stamina drains, but never raised here, so the fill tween that
        // AddStamina starts still shows.
        staminaFill.fillAmount = Mathf.Min(staminaFill.fillAmount, currentStamina / staminaMax);
    }
}
