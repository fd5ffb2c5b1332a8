/*
 * Walks an enemy in a straight line at constant speed and resolves its trigger contacts: a
 * target-tagged collider removes it, and each arm contact costs one HP with a short pulse effect.
 * Init records the start point that Update derives the speed from. At zero HP the reward goes to
 * GameManager, and the enemy hides and flags itself before handing itself to the UI controller.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public Vector3 Target;
    public float SecondsToReachTarget;
    public int HP, Damage, Reward;
    public EnemyDirection WalkDirection;
    public bool isWalking, isOnDeathRow;
    public GameObject lights;
    public SpriteRenderer damageEffect;

    private Vector3 startPosition;

    private void Start()
    {
        isWalking = true;
        isOnDeathRow = false;
        damageEffect.gameObject.SetActive(false);
    }

    public void Init(Vector3 target, float secondsToReachTarget, int hp, int damage, int reward, EnemyDirection walkDirection)
    {
        // Zero or negative travel time is rejected before any field is set, because Update divides
        // by it.
        if (secondsToReachTarget <= 0)
        {
            Debug.LogError("Invalid travel time for enemy");
            return;
        }

        this.Target = target;
        this.SecondsToReachTarget = secondsToReachTarget;
        this.HP = hp;
        this.Damage = damage;
        this.Reward = reward;
        this.WalkDirection = walkDirection;

        if (walkDirection == EnemyDirection.LEFT)
        {
            this.GetComponent<SpriteRenderer>().transform.Rotate(new Vector3(0, 180, 0));
            this.damageEffect.transform.Rotate(new Vector3(0, 180, 0));
        }

        // Captured after placement, so the speed is (Target - startPosition) /
        // SecondsToReachTarget: 10 units over 5 s is 2 units per second, about 0.033 per frame at
        // 60 fps.
        startPosition = this.transform.position;
    }

    private void Update()
    {
        if (isWalking)
        {
            // Only LEFT and RIGHT move, both with the same formula, and the motion is not clamped
            // at Target, so the enemy keeps going until isWalking is cleared.
            if (WalkDirection == EnemyDirection.LEFT)
            {
                Vector3 moveDelta = (Target - startPosition) / SecondsToReachTarget * Time.deltaTime;
                this.transform.position += moveDelta;
            }

            if (WalkDirection == EnemyDirection.RIGHT)
            {
                Vector3 moveDelta = (Target - startPosition) / SecondsToReachTarget * Time.deltaTime;
                this.transform.position += moveDelta;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log($"Collided with {collision.gameObject.name} with tag {collision.gameObject.tag}");
        // Once the enemy is on death row, later contacts are skipped, so the reward is paid only
        // once.
        if (!isOnDeathRow)
        {
        if (collision.gameObject.CompareTag("EnemyTarget"))
        {
            Destroy();
        }
        else if (collision.gameObject.CompareTag("Arms"))
        {
           
            // Each arm contact takes one HP, so with HP 3 the third hit reaches 0 and pays the
            // reward.
            HP--;

                damageEffect.gameObject.SetActive(true);

                Sequence showDamageEffect = DOTween.Sequence();
                showDamageEffect.Append(damageEffect.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f));
                showDamageEffect.Append(damageEffect.transform.DOScale(Vector3.one, 0.3f));
                showDamageEffect.AppendCallback(() =>
                {
                    damageEffect.gameObject.SetActive(false);
                });

                if (HP <= 0)
            {
                   
                    DestroyAndShowUI();
                
            }
        }
    }
    }

    void DestroyAndShowUI()
    {
        GameManager.Instance.playerCoins += Reward;
        GameManager.Instance.currentWaveEarnedCoins += Reward;
        isWalking = false;
        isOnDeathRow = true;
        GetComponent<SpriteRenderer>().enabled = false;
        lights.SetActive(false);
        GameManager.Instance.uiController.SpawnEnemyUI(this);
    }

    void Destroy()
    {
        isWalking = false;
        GameManager.Instance.waveSpawner.currentAliveEnemies--;
        // Passing an argument makes this Unity's Object.Destroy rather than a call back into this
        // method.
        Destroy(this.gameObject);
    }
}
