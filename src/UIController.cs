/*
 * Waits for the first left click, then starts the game through GameManager and stops the start
 * prompt's pulse. It also places a reward animation at a defeated enemy's screen position. The
 * prompt coroutine alternates half-second grow-and-brighten and shrink-and-dim tweens until the
 * click.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class UIController : MonoBehaviour
{
    public PopupManager PopupManager;
    public GameObject EnemyUIParent;
    public GameObject EnemyUIPrefab;
    public GameObject PauseGamePopup;
    public GameObject WaveClearedGameObject;
    public TextMeshProUGUI WaveClearedText;
    public TextMeshProUGUI gameStartInputPromptText;

    private bool hasClickedMouse;

    void Start()
    {
        hasClickedMouse = false;
        StartCoroutine(InputPromptScaleCoroutine());
    }

    void Update()
    {
        if (!hasClickedMouse)
        {
            if (Input.GetMouseButtonDown(0))
            {
                hasClickedMouse = true;
                GameManager.Instance.StartGame(true);
            }
        }
    }

    IEnumerator InputPromptScaleCoroutine()
    {
        while (!hasClickedMouse)
        {
            var seq = DOTween.Sequence();
            seq.Append(gameStartInputPromptText.transform.DOScale(1.2f, .5f));
            seq.Join(gameStartInputPromptText.DOFade(1f, .5f));

            yield return new WaitForSeconds(.5f);
            // After a click, the shrink tween is skipped and the loop exits, leaving the prompt at
            // its grown scale.
            if (!hasClickedMouse)
            {
                var newSeq = DOTween.Sequence();
                newSeq.Append(gameStartInputPromptText.transform.DOScale(1f, .5f));
                newSeq.Join(gameStartInputPromptText.DOFade(.5f, .5f));

                yield return new WaitForSeconds(.5f);
            }
        }
    }

    public void SpawnEnemyUI(EnemyController enemy)
    {
        var enemyUIInstance = Instantiate(EnemyUIPrefab, EnemyUIParent.transform);
        // WorldToScreenPoint gives pixel coordinates, which suit a UI object under a screen-space
        // parent.
        enemyUIInstance.transform.position = GameManager.Instance.gameCamera.WorldToScreenPoint(enemy.transform.position);
        enemyUIInstance.GetComponent<EnemyDeathUIController>().Animate(enemy.Reward, () =>
        {
            // The enemy counts as alive, and stays in the scene, until its reward animation
            // finishes, so the wave-end check waits for the last animation.
            GameManager.Instance.waveSpawner.currentAliveEnemies--;
            Destroy(enemy.gameObject);
            Destroy(enemyUIInstance);
        });
    }
}
