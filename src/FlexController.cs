/*
 * Plays a three-step text banner and then hands control to a callback. The first text drops and
 * fades, then the second does the same, and the third drops and pulses before the whole set is
 * reset and the callback runs. All three texts move relative to the first text's starting
 * position, which Start records, so Start must have run before the sequence begins.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FlexController : MonoBehaviour
{
    public TextMeshProUGUI gjText, nowText, flexText;
    private Vector3 originalPos;
    private void Start()
    {
        gjText.gameObject.SetActive(false);
        nowText.gameObject.SetActive(false);
        flexText.gameObject.SetActive(false);
        // This is the shared origin for all three texts: each drop and the final reset use this
        // point, not each text's own position.
        originalPos = gjText.transform.position;
    }

    public void AnimateFlexSequence(Action callback)
    {
        gjText.gameObject.SetActive(true);
        Vector3 biggerScale = new Vector3(1.2f, 1.2f, 1.2f);
        Vector3 smallerScale = new Vector3(0.8f, 0.8f, 0.8f);

        Sequence seq = DOTween.Sequence();

        seq.Append(gjText.transform.DOMove(new Vector3(originalPos.x, originalPos.y -80f, originalPos.z), 0.5f).SetEase(Ease.OutSine));
        seq.Append(gjText.DOFade(0, 1f));
        // Each later text is switched on only after the previous one has faded, so the texts
        // appear one at a time.
        seq.AppendCallback(() => 
        {
            nowText.gameObject.SetActive(true);
        });
        seq.Append(nowText.transform.DOMove(new Vector3(originalPos.x, originalPos.y -80f, originalPos.z), 0.5f).SetEase(Ease.OutSine));
        seq.Append(nowText.DOFade(0, 1f));
        seq.AppendCallback(() =>
        {
            flexText.gameObject.SetActive(true);
        });
        seq.Append(flexText.transform.DOMove(new Vector3(originalPos.x, originalPos.y - 50f, originalPos.z), 0.5f).SetEase(Ease.OutSine));
        // Fourteen grow and shrink pairs of 0.25 s give 7 s of pulsing, so with the drops and
        // fades the sequence lasts 10.5 s before the reset.
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(biggerScale, 0.25f));
        seq.Append(flexText.transform.DOScale(smallerScale, 0.25f));

        seq.AppendCallback(() =>
        {
            // Hiding and moving the texts back restores the layout from Start, so the sequence can
            // run again for the next wave.
            gjText.gameObject.SetActive(false);
            nowText.gameObject.SetActive(false);
            flexText.gameObject.SetActive(false);
            gjText.transform.position = originalPos;
            nowText.transform.position = originalPos;
            flexText.transform.position = originalPos;
            // A zero-duration tween sets the scale back to one, since the pulses end at 0.8.
            flexText.transform.DOScale(Vector3.one, 0f);
            // Alpha is restored because the first two texts end faded out.
            gjText.DOFade(1f, 0f);
            nowText.DOFade(1f, 0f);
            // The callback runs last, after every text has been hidden and reset.
            callback();
        });

    }
}
