using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-wide singleton that drives tutorial and wave flow, camera moves, the day/night cycle,
/// upgrades and pause.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Managers
    [Header("Managers")]
    [Space(1)]
    public WaveSpawner waveSpawner;
    public HouseController houseController;
    public UIController uiController;
    public StaminaController staminaController;
    public UpgradeShopController shopController;
    public FlexController flexController;
    #endregion

    #region Camera
    [Header("Camera")]
    [Space(1)]
    public Camera gameCamera;
    public Vector3 cameraBasementPosition;
    public Vector3 cameraHousePosition;
    #endregion

    #region Day/Night
    [Header("Day/Night")]
    [Space(1)]
    public GameObject dayNightObject;
    public Vector3 dayRotation, nightRotation;
    #endregion

    #region Highlights
    [Header("Highlights")]
    [Space(1)]
    public Animator leftHighlightAnimator, rightHighlightAnimator;
    #endregion

    #region Singleton stuff
    [Header("Singleton stuff")]
    [Space(1)]
    private static GameManager _instance;
    public int playerCoins;
    public int currentWaveEarnedCoins;
    public bool staminaSystemEnabled;

    public int currentWaveAfterTutorial;
    private DayCycle currentDayPhase;
    private bool armsFollowedBeforePause;
    public static GameManager Instance { get { return _instance; } }
    #endregion

    void Awake()
    {
        // The duplicate check below destroys extra copies, so only the first manager survives
        // scene loads.
        DontDestroyOnLoad(gameObject);

        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
        
        // Arms, shop and popups start hidden and the camera starts in the basement until StartGame
        // runs.
        houseController.leftArmParent.gameObject.SetActive(false);
        houseController.rightArmParent.gameObject.SetActive(false);
        shopController.gameObject.SetActive(false);
        uiController.PauseGamePopup.SetActive(false);
        uiController.WaveClearedGameObject.SetActive(false);
        gameCamera.transform.position = cameraBasementPosition;
        playerCoins = 0;
        DisableStamina();
        currentWaveAfterTutorial = 0;
    }

    private void Update()
    {
        if (staminaSystemEnabled)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                staminaController.AddStamina();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowPauseGamePopup();
        }
    }

    /// <summary>
    /// Tutorial waves chain into the next tutorial step by id; any other id counts as a regular
    /// wave and shows the reward summary.
    /// </summary>
    public void PlayerFinishedWave(string waveId)
    {
        // Stamina input is turned off between waves, so tapping Space does nothing until the next
        // wave enables it.
        DisableStamina();
        if (waveId == "TutorialWaveLeft")
        {
            StartCoroutine(TutorialWaveRightCoroutine());
        }
        else if (waveId == "TutorialWaveRight")
        {
            StartCoroutine(TutorialWaveBothSides());
        }
        else if (waveId == "TutorialWaveBothSides")
        {
            TutorialDay();
        }
        else
        {
            flexController.AnimateFlexSequence(() =>
            {
                uiController.WaveClearedGameObject.SetActive(true);
                uiController.WaveClearedText.text = currentWaveEarnedCoins.ToString();
                Sequence seq = DOTween.Sequence();
                seq.Append(uiController.WaveClearedText.DOFade(0, 0));
                seq.Join(uiController.WaveClearedText.DOFade(1, 0.5f));
            });
        }
    }

    #region Levels
    private IEnumerator TutorialWaveLeftCoroutine()
    {
        houseController.leftArmParent.gameObject.SetActive(true);
        houseController.rightArmParent.gameObject.SetActive(true);
        // UpdateArms is switched on and straight off again, and the popup's button turns it back
        // on, so the arms stay still while the popup is open.
        houseController.UpdateArms = true;
        StartHighlightLeftSide();
        houseController.UpdateArms = false;
        PopupController newPopup = uiController.PopupManager.SpawnPopup();
        newPopup.Text.text = $"The left arm will follow your cursor on the left side of the screen.\n\nPress LEFT Mouse Button to damage an enemy with your LEFT fist.";
        newPopup.Button.onClick.AddListener(() =>
        {
            houseController.UpdateArms = true;
        });
        // Enemies spawn half a second after the popup appears.
        yield return new WaitForSeconds(0.5f);
        waveSpawner.SpawnWave("TutorialWaveLeft");
    }

    private IEnumerator TutorialWaveRightCoroutine()
    {
        StopHighlightLeftSide();
        StartHighlightRightSide();
        houseController.UpdateArms = false;
        PopupController newPopup = uiController.PopupManager.SpawnPopup();
        newPopup.Text.text = $"The right arm will follow your cursor on the right side of the screen.\n\nPress RIGHT Mouse Button to damage an enemy with your RIGHT fist.";
        newPopup.Button.onClick.AddListener(() =>
        {
            houseController.UpdateArms = true;
        });
        yield return new WaitForSeconds(0.5f);
        waveSpawner.SpawnWave("TutorialWaveRight");
    }

    private IEnumerator TutorialWaveBothSides()
    {
        StopHighlightRightSide();
        PopupController newPopup = uiController.PopupManager.SpawnPopup();
        newPopup.Text.text = $"Be aware that H.O.M.E. consumes electricity.\n\n Fastly press the SPACE button to recharge your energy.";

        yield return new WaitForSeconds(0.5f);
        // Stamina is first enabled in the third tutorial wave, which is also the first wave with
        // enemies on both sides.
        EnableStamina();
        waveSpawner.SpawnWave("TutorialWaveBothSides");
    }

    private void TutorialDay()
    {
        ChangeTime(DayCycle.DAY, () =>
        {
            houseController.UpdateArms = false;
            Sequence seq = DOTween.Sequence();
            seq.Append(this.gameCamera.transform.DOMove(cameraBasementPosition, 1.5f)).SetEase(Ease.OutSine);
            seq.AppendInterval(1f);
            seq.AppendCallback(() =>
            {
                var popup = uiController.PopupManager.SpawnPopup();
                popup.Text.text = $"Spend coins you earned to purchase upgrades for H.O.M.E.";
                popup.Button.onClick.AddListener(ShowUpgradesScreen);
            });
        });
    }

    private IEnumerator RegularLevelCoroutine(string waveId)
    {
        houseController.leftArmParent.gameObject.SetActive(true);
        houseController.rightArmParent.gameObject.SetActive(true);
        houseController.UpdateArms = true;
        waveSpawner.SpawnWave(waveId);
        yield break;
    }

    public void CloseUpgradeScreenAndContinue()
    {
        shopController.gameObject.SetActive(false);
        // Wave ids are the counter formatted with two digits, so after the tutorial the first
        // regular wave is "01", then "02".
        currentWaveAfterTutorial++;
        StartGame(false);
    }
    #endregion

    #region Camera stuff
    public void StartGame(bool tutorial)
    {
        if (tutorial)
        {
            uiController.gameStartInputPromptText.gameObject.SetActive(false);
            Sequence seq = DOTween.Sequence();
            seq.Append(this.gameCamera.transform.DOMove(cameraHousePosition, 1.5f)).SetEase(Ease.OutSine);
            seq.AppendInterval(1f);
            seq.AppendCallback(() => ChangeTime(DayCycle.NIGHT, () =>
            {
                StartCoroutine(TutorialWaveLeftCoroutine());
            }));
        }
        else
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(this.gameCamera.transform.DOMove(cameraHousePosition, 1.5f)).SetEase(Ease.OutSine);
            seq.AppendInterval(0.5f);
            seq.AppendCallback(() => ChangeTime(DayCycle.NIGHT, () =>
            {
                currentWaveEarnedCoins = 0;
                // currentWaveEarnedCoins is reset before the wave spawns, so the summary shows
                // only this wave's coins.
                StartCoroutine(RegularLevelCoroutine(currentWaveAfterTutorial.ToString("D2")));
                EnableStamina();
            }));
        }
    }
    #endregion

    #region House helpers
    public Vector3 GetMouseWorldPosition()
    {
        Vector3 mouseWorldPosition = gameCamera.ScreenToWorldPoint(Input.mousePosition);
        // The z value is replaced with the negated camera z, which puts the point in front of the
        // camera for arm tracking.
        return new Vector3(mouseWorldPosition.x, mouseWorldPosition.y, -gameCamera.transform.position.z);
    }
    #endregion

    #region Day / Night
    //Helper method: Changes time of day.
    public void ChangeTime(DayCycle dayCycle, Action callback)
    {
        Sequence seq = DOTween.Sequence();
        // The rotation is relative, so repeating the same phase would spin further; it only
        // rotates when the phase actually changes, but the callback always runs.
        if (currentDayPhase != dayCycle)
        {
            if (dayCycle == DayCycle.NIGHT)
                seq.Append(dayNightObject.transform.DORotate(nightRotation, 1.5f, RotateMode.FastBeyond360).SetRelative()).SetEase(Ease.InSine);
            else
                seq.Append(dayNightObject.transform.DORotate(dayRotation, 1.5f, RotateMode.FastBeyond360).SetRelative()).SetEase(Ease.InSine);
        }
        seq.AppendCallback(() =>
        {
            currentDayPhase = dayCycle;
            callback();
        });
    }
    #endregion

    #region Highlights / Animations
    private void StartHighlightLeftSide()
    {
        leftHighlightAnimator.SetTrigger("Highlight");
    }

    private void StartHighlightRightSide()
    {
        rightHighlightAnimator.SetTrigger("Highlight");
    }

    private void StopHighlightLeftSide()
    {
        leftHighlightAnimator.SetTrigger("GoIdle");
    }

    private void StopHighlightRightSide()
    {
        rightHighlightAnimator.SetTrigger("GoIdle");
    }
    #endregion

    #region Upgrades
    public void UpgradeToBoxingGloves()
    {
        // A purchase only goes through if the player has enough coins; the button is disabled so
        // the same upgrade can't be bought twice.
        if (playerCoins >= shopController.boxingGlovesPrice)
        {
            shopController.DisableBoxingGlovesButton();
            playerCoins -= shopController.boxingGlovesPrice;
            shopController.coinsAmount.text = playerCoins.ToString();
            houseController.currentUpgrade = ArmUpgrade.BOXING_GLOVES;
            houseController.InstantlyApplyUpgradedSprite();
        }
    }

    public void UpgradeToSteelFists()
    {
        if (playerCoins >= shopController.steelFistsPrice)
        {
            shopController.DisableSteelFistsButton();
            playerCoins -= shopController.steelFistsPrice;
            shopController.coinsAmount.text = playerCoins.ToString();
            houseController.currentUpgrade = ArmUpgrade.STEEL_FISTS;
            houseController.InstantlyApplyUpgradedSprite();
        }
    }

    public void UpgradeToHulkFists()
    {
        if (playerCoins >= shopController.hulkFistsPrice)
        {
            shopController.DisableHulkFistsButton();
            playerCoins -= shopController.hulkFistsPrice;
            shopController.coinsAmount.text = playerCoins.ToString();
            houseController.currentUpgrade = ArmUpgrade.HULK_FISTS;
            houseController.InstantlyApplyUpgradedSprite();
        }
    }
    #endregion

    #region General UI
    public void ShowPauseGamePopup()
    {
        // Taken only on the first Escape, as a second one while paused would find the arms stopped.
        if (!uiController.PauseGamePopup.activeSelf)
            armsFollowedBeforePause = houseController.UpdateArms;
        uiController.PauseGamePopup.SetActive(true);
        // A time scale of zero freezes movement scaled by deltaTime, so enemies stop while the
        // popup is shown.
        Time.timeScale = 0;
        houseController.UpdateArms = false;
    }

    public void QuitGame()
    {
#if UNITY_EDITOR
        EditorApplication.isPlaying = false;
#endif
        Application.Quit();
    }

    public void ResumeGame()
    {
        uiController.PauseGamePopup.SetActive(false);
        // An open popup keeps the game paused, and the arms follow again only if they did before
        // the pause or something turned them on during it, such as a closed popup.
        Time.timeScale = uiController.PopupManager.popups.Count > 0 ? 0f : 1f;
        houseController.UpdateArms = houseController.UpdateArms || armsFollowedBeforePause;
    }
    #endregion

    #region Stamina stuff
    private void EnableStamina()
    {
        staminaSystemEnabled = true;
        staminaController.gameObject.SetActive(true);
    }

    private void DisableStamina()
    {
        staminaSystemEnabled = false;
        staminaController.gameObject.SetActive(false);
        // The generator effect is faded out at once so it isn't left showing while stamina is off.
        staminaController.generatorEffect.DOFade(0, 0);
    }
    #endregion

    #region Game over stuff
    public void NextWaveButton()
    {
        uiController.WaveClearedGameObject.SetActive(false);
        currentWaveAfterTutorial++;
        StartGame(false);
    }

    public void ShopButton()
    {
        uiController.WaveClearedGameObject.SetActive(false);
        // The scene switches to day before the camera moves down to the shop.
        ChangeTime(DayCycle.DAY, () =>
        {
            ShowUpgradesScreen();
        });
    }

    private void ShowUpgradesScreen()
    {
        houseController.UpdateArms = false;
        Sequence seq = DOTween.Sequence();
        seq.Append(this.gameCamera.transform.DOMove(cameraBasementPosition, 1.5f)).SetEase(Ease.OutSine);
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            shopController.gameObject.SetActive(true);
            shopController.coinsAmount.text = playerCoins.ToString();
        });
    }
    #endregion
}
