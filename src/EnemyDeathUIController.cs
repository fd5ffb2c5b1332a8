/*
 * Plays a floating reward label. The image and the "+N" text snap to transparent, fade in over 0.3
 * s, rise 120 units in 0.5 s and fade out over 0.3 s, and then onComplete runs, 1.1 s in all.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyDeathUIController : MonoBehaviour
{
    public Image image;
    public TextMeshProUGUI rewardText;

    public void Animate(int rewardAmount, Action onComplete)
    {
        image.gameObject.SetActive(true);
        rewardText.gameObject.SetActive(true);

        Vector3 finalPosition = new Vector3(this.transform.position.x, this.transform.position.y + 120f, this.transform.position.z);

        rewardText.text = $"+{rewardAmount}";

        Sequence seq = DOTween.Sequence();
        // Zero-length fades start both from transparent, whatever alpha an earlier run left
        // behind.
        seq.Append(rewardText.DOFade(0, 0));
        seq.Join(image.DOFade(0, 0));

        seq.Append(rewardText.DOFade(1, 0.3f));
        seq.Join(image.DOFade(1, 0.3f));

        seq.Append(this.transform.DOMove(finalPosition, 0.5f)).SetEase(Ease.OutSine);

        seq.Append(rewardText.DOFade(0, 0.3f));
        seq.Join(image.DOFade(0, 0.3f));

        seq.AppendCallback(() =>
        {
            onComplete();
        });
    }
}
