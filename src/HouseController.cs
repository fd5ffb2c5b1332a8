/*
 * Drives the house's two arms. Each frame, once UpdateArms is true and the pointer is off the
 * body, the arm on the cursor's side of world x = 0 turns toward the cursor, and the other side's
 * forearm collider is switched off. A press of that side's mouse button (left button on the left,
 * right button on the right) turns its forearm collider on for armActiveTimeOnClick seconds,
 * unless stamina is enabled and at 0. Each arm's ArmState records whether the upper arm points up
 * or down, and sprites and the forearm offset are swapped only when that state changes.
 * currentUpgrade picks the forearm sprite set, and InstantlyApplyUpgradedSprite reapplies it
 * without waiting for a pose change.
 */
using System.Collections;
using UnityEngine;

public class HouseController : MonoBehaviour
{
    /// <summary>
    /// Projects arm positions into screen space so they can be compared with Input.mousePosition,
    /// which is in screen pixels.
    /// </summary>
    public Camera gameCamera;
    /// <summary>
    /// Supplies the cursor's world position, whose x sign picks the active side; stamina and other
    /// state are read through GameManager.Instance instead.
    /// </summary>
    public GameManager gameManager;

    [Header("Left arm stuff")]
    [Space(1)]
    public GameObject leftArmParent;
    public GameObject leftArm;
    /// <summary>
    /// Starts as NONE, so the first follow call always applies a pose; after that it changes only
    /// when the upper arm crosses between the up and down halves.
    /// </summary>
    public ArmState leftArmState;
    public Sprite leftArmDown;
    public Sprite leftArmUp;
    public GameObject leftForearm;
    public BoxCollider2D leftForearmCollider;
    public Sprite leftForearmDown;
    /// <summary>
    /// Local offsets the forearm jumps to when the pose changes, so the forearm stays attached to
    /// the differently drawn upper-arm sprite.
    /// </summary>
    public Vector3 leftForearmDownPosition;
    public Sprite leftForearmUp;
    public Vector3 leftForearmUpPosition;
    public GameObject leftGear;

    [Header("Right arm stuff")]
    [Space(1)]
    public GameObject rightArmParent;
    public GameObject rightArm;
    public ArmState rightArmState;
    public Sprite rightArmDown;
    public Sprite rightArmUp;
    public GameObject rightForearm;
    public BoxCollider2D rightForearmCollider;
    public Sprite rightForearmDown;
    public Vector3 rightForearmDownPosition;
    public Sprite rightForearmUp;
    public Vector3 rightForearmUpPosition;
    public GameObject rightGear;

    [Header("Boxing gloves upgrade")]
    public Sprite boxingLeftDown;
    public Sprite boxingLeftUp;
    public Sprite boxingRightDown;
    public Sprite boxingRightUp;
    
    [Header("Steel fists upgrade")]
    public Sprite steelLeftDown;
    public Sprite steelLeftUp;
    public Sprite steelRightDown;
    public Sprite steelRightUp;
    
    [Header("Hulk fists upgrade")]
    public Sprite hulkLeftDown;
    public Sprite hulkLeftUp;
    public Sprite hulkRightDown;
    public Sprite hulkRightUp;

    /// <summary>
    /// Scales only the upper-arm angle; the forearm and gear use the unscaled angle. At 0.5, a
    /// cursor 90 degrees from the arm turns the upper arm 45 degrees. The up/down test is made on
    /// the scaled angle.
    /// </summary>
    public float rotationSpeed;
    /// <summary>
    /// Seconds a forearm collider stays on per click; it is measured in scaled time, so it stops
    /// while a popup holds timeScale at 0.
    /// </summary>
    public float armActiveTimeOnClick;
    /// <summary>
    /// True while that side's punch coroutine runs, which blocks a second punch on the same side
    /// until the first one ends.
    /// </summary>
    public bool leftForearmActive;
    public bool rightForearmActive;
    /// <summary>
    /// Chooses the forearm sprites here and is also read by WaveSpawner to pick each new enemy's
    /// hit count.
    /// </summary>
    public ArmUpgrade currentUpgrade;

	/// <summary>
	/// Master switch for arm movement and punching; it is false from Start until something sets
	/// UpdateArms.
	/// </summary>
	private bool updateArms;
	/// <summary>
	/// While true, Update skips tracking and punching entirely, so the arms keep their last pose.
	/// </summary>
	public bool pointerOverBody;

	public bool UpdateArms
	{
		get
		{
			return updateArms;
		}
		set
		{
			updateArms = value;
		}
	}

	/// <summary>
	/// Every arm starts with no pose, no active punch and no upgrade, so the first follow call
	/// applies the plain sprites.
	/// </summary>
	void Start()
	{
		UpdateArms = false;
		leftArmState = ArmState.NONE;
        rightArmState = ArmState.NONE;
		leftForearmActive = false;
		rightForearmActive = false;
		currentUpgrade = ArmUpgrade.NONE;
	}

	void Update()
	{
		// Arms stay frozen until UpdateArms is set true, so nothing follows the mouse or punches
		// before the game starts, and also while the pointer is over the house body.
		if(updateArms && !pointerOverBody)
		{
			// A cursor at exactly x = 0 matches neither branch, so that frame neither arm moves
			// nor punches.
			Vector3 mouseWorldPosition = gameManager.GetMouseWorldPosition();
			if(mouseWorldPosition.x > 0)
			{
				RightSideFollowMouse();
				// Switching the left collider off here cuts short a left punch when the cursor
				// crosses to the right; leftForearmActive stays true until the coroutine ends, so
				// another left punch stays blocked until then.
				leftForearmCollider.enabled = false;
				
				if(Input.GetMouseButtonDown(1))
				{
					if(rightForearmActive == false)
					{
						// The test is for exactly 0, which the stamina drain reaches because it
						// clamps at 0; nothing here spends stamina on a punch.
						if(GameManager.Instance.staminaSystemEnabled && GameManager.Instance.staminaController.currentStamina == 0)
						{
							GameManager.Instance.staminaController.ShowNotEnoughStamina();
						}
						else
						{
							StartCoroutine(ActivateRightArm());
						}
					}
				}
			}
			else if(mouseWorldPosition.x < 0)
			{
				LeftSideFollowMouse();
				rightForearmCollider.enabled = false;
				
				if(Input.GetMouseButtonDown(0))
				{
					if(leftForearmActive == false)
					{
						if(GameManager.Instance.staminaSystemEnabled && GameManager.Instance.staminaController.currentStamina == 0)
						{
							GameManager.Instance.staminaController.ShowNotEnoughStamina();
						}
						else
						{
							StartCoroutine(ActivateLeftArm());
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns the hitbox on for the punch's duration and then off again; the flag keeps clicks
	/// during that time from stacking coroutines.
	/// </summary>
	IEnumerator ActivateLeftArm()
	{
		leftForearmActive = true;
		leftForearmCollider.enabled = true;
		
		yield return new WaitForSeconds(armActiveTimeOnClick);
		
		leftForearmActive = false;
		leftForearmCollider.enabled = false;
	}
	
	IEnumerator ActivateRightArm()
	{
		rightForearmActive = true;
		rightForearmCollider.enabled = true;
		
		yield return new WaitForSeconds(armActiveTimeOnClick);
		
		rightForearmActive = false;
		rightForearmCollider.enabled = false;
	}
	
	void LeftSideFollowMouse()
	{
		Vector3 upperArmScreenPos = gameCamera.WorldToScreenPoint(leftArm.transform.position);
		// The vector runs from the cursor to the arm, the reverse of the right side, so the angle
		// differs by 180 degrees from the cursor's direction. With the cursor straight left of the
		// arm, the vector is (+d, 0) and the angle is 0.
		Vector3 upperArmDistanceFromMouse = upperArmScreenPos - Input.mousePosition;

		float upperArmAngle = Mathf.Atan2(upperArmDistanceFromMouse.y, upperArmDistanceFromMouse.x) *
		                      Mathf.Rad2Deg * rotationSpeed;
		leftArm.transform.rotation = Quaternion.AngleAxis(upperArmAngle, Vector3.forward);
		
		Vector3 lowerArmScreenPos = gameCamera.WorldToScreenPoint(leftForearm.transform.position);
		Vector3 lowerArmDistanceFromMouse = lowerArmScreenPos - Input.mousePosition;

		// Each part aims from its own screen position, so the forearm and gear angle can differ
		// from the upper arm's even at rotationSpeed 1.
		float lowerArmAngle = Mathf.Atan2(lowerArmDistanceFromMouse.y, lowerArmDistanceFromMouse.x) *
		                      Mathf.Rad2Deg;
		leftForearm.transform.rotation = Quaternion.AngleAxis(lowerArmAngle, Vector3.forward);
		leftGear.transform.rotation = Quaternion.AngleAxis(lowerArmAngle, Vector3.forward);

		// Unity reports eulerAngles.z in the range 0 to 360, so a negative Atan2 result such as
		// -45 appears as 315.
		double upperArmZAngle = leftArm.transform.rotation.eulerAngles.z;
		
		// Example: cursor above-left of the arm gives a vector like (+10, -10), so Atan2 is -45
		// and z is 315, giving UP. A level arm (z = 0) or z = 180 counts as DOWN.
		if (upperArmZAngle > 180 && upperArmZAngle < 360)
		{
			if (leftArmState != ArmState.UP)
			{
				leftArmState = ArmState.UP;
				leftArm.GetComponent<SpriteRenderer>().sprite = leftArmUp;
				
				// An upgrade value outside these four leaves the forearm sprite unchanged.
				if(currentUpgrade == ArmUpgrade.NONE)
					leftForearm.GetComponent<SpriteRenderer>().sprite = leftForearmUp;
				else if(currentUpgrade == ArmUpgrade.BOXING_GLOVES)
					leftForearm.GetComponent<SpriteRenderer>().sprite = boxingLeftUp;
				else if(currentUpgrade == ArmUpgrade.STEEL_FISTS)
					leftForearm.GetComponent<SpriteRenderer>().sprite = steelLeftUp;
				else if(currentUpgrade == ArmUpgrade.HULK_FISTS)
					leftForearm.GetComponent<SpriteRenderer>().sprite = hulkLeftUp;
				
				leftForearm.transform.localPosition = leftForearmUpPosition;
			}
		}
		else
		{
			if (leftArmState != ArmState.DOWN)
			{
				leftArmState = ArmState.DOWN;
				leftArm.GetComponent<SpriteRenderer>().sprite = leftArmDown;
				
				if(currentUpgrade == ArmUpgrade.NONE)
					leftForearm.GetComponent<SpriteRenderer>().sprite = leftForearmDown;
				else if(currentUpgrade == ArmUpgrade.BOXING_GLOVES)
					leftForearm.GetComponent<SpriteRenderer>().sprite = boxingLeftDown;
				else if(currentUpgrade == ArmUpgrade.STEEL_FISTS)
					leftForearm.GetComponent<SpriteRenderer>().sprite = steelLeftDown;
				else if(currentUpgrade == ArmUpgrade.HULK_FISTS)
					leftForearm.GetComponent<SpriteRenderer>().sprite = hulkLeftDown;
				
				leftForearm.transform.localPosition = leftForearmDownPosition;
			}
		}
	}

	void RightSideFollowMouse()
	{
		Vector3 upperArmScreenPos = gameCamera.WorldToScreenPoint(rightArm.transform.position);
		// Here the vector runs from the arm to the cursor. A cursor up-right at 45 degrees gives z
		// = 45, which is UP.
		Vector3 upperArmDistanceFromMouse = Input.mousePosition - upperArmScreenPos;

		float upperArmAngle = Mathf.Atan2(upperArmDistanceFromMouse.y, upperArmDistanceFromMouse.x) *
		                      Mathf.Rad2Deg * rotationSpeed;
		rightArm.transform.rotation = Quaternion.AngleAxis(upperArmAngle, Vector3.forward);

		Vector3 lowerArmScreenPos = gameCamera.WorldToScreenPoint(rightForearm.transform.position);
		Vector3 lowerArmDistanceFromMouse = Input.mousePosition - lowerArmScreenPos;

		float lowerArmAngle = Mathf.Atan2(lowerArmDistanceFromMouse.y, lowerArmDistanceFromMouse.x) *
		                      Mathf.Rad2Deg;
		rightForearm.transform.rotation = Quaternion.AngleAxis(lowerArmAngle, Vector3.forward);
		rightGear.transform.rotation = Quaternion.AngleAxis(lowerArmAngle, Vector3.forward);

		double upperArmZAngle = rightArm.transform.rotation.eulerAngles.z;
		
		// Both ends are inclusive, so a level right arm (z = 0) counts as UP, while a level left
		// arm counts as DOWN.
		if (upperArmZAngle >= 0 && upperArmZAngle <= 180)
		{
			if (rightArmState != ArmState.UP)
			{
				rightArmState = ArmState.UP;
				rightArm.GetComponent<SpriteRenderer>().sprite = rightArmUp;

				if(currentUpgrade == ArmUpgrade.NONE)
					rightForearm.GetComponent<SpriteRenderer>().sprite = rightForearmUp;
				else if(currentUpgrade == ArmUpgrade.BOXING_GLOVES)
					rightForearm.GetComponent<SpriteRenderer>().sprite = boxingRightUp;
				else if(currentUpgrade == ArmUpgrade.STEEL_FISTS)
					rightForearm.GetComponent<SpriteRenderer>().sprite = steelRightUp;
				else if(currentUpgrade == ArmUpgrade.HULK_FISTS)
					rightForearm.GetComponent<SpriteRenderer>().sprite = hulkRightUp;
				
				rightForearm.transform.localPosition = rightForearmUpPosition;
			}
		}
		else
		{
			if (rightArmState != ArmState.DOWN)
			{
				rightArmState = ArmState.DOWN;
				rightArm.GetComponent<SpriteRenderer>().sprite = rightArmDown;

				if(currentUpgrade == ArmUpgrade.NONE)
					rightForearm.GetComponent<SpriteRenderer>().sprite = rightForearmDown;
				else if(currentUpgrade == ArmUpgrade.BOXING_GLOVES)
					rightForearm.GetComponent<SpriteRenderer>().sprite = boxingRightDown;
				else if(currentUpgrade == ArmUpgrade.STEEL_FISTS)
					rightForearm.GetComponent<SpriteRenderer>().sprite = steelRightDown;
				else if(currentUpgrade == ArmUpgrade.HULK_FISTS)
					rightForearm.GetComponent<SpriteRenderer>().sprite = hulkRightDown;
				
				rightForearm.transform.localPosition = rightForearmDownPosition;
			}
		}
	}

	/// <summary>
	/// Swaps the forearm sprite for the pose each arm already has, without moving it. Only the
	/// three upgrade values set a sprite here; with currentUpgrade NONE, or an arm still in
	/// ArmState.NONE, that arm's sprite is left as it is.
	/// </summary>
	public void InstantlyApplyUpgradedSprite()
	{
		if (leftArmState == ArmState.UP)
		{
			if(currentUpgrade == ArmUpgrade.BOXING_GLOVES)
				leftForearm.GetComponent<SpriteRenderer>().sprite = boxingLeftUp;
			else if(currentUpgrade == ArmUpgrade.STEEL_FISTS)
				leftForearm.GetComponent<SpriteRenderer>().sprite = steelLeftUp;
			else if(currentUpgrade == ArmUpgrade.HULK_FISTS)
				leftForearm.GetComponent<SpriteRenderer>().sprite = hulkLeftUp;
		}
		else if (leftArmState == ArmState.DOWN)
		{
			if(currentUpgrade == ArmUpgrade.BOXING_GLOVES)
				leftForearm.GetComponent<SpriteRenderer>().sprite = boxingLeftDown;
			else if(currentUpgrade == ArmUpgrade.STEEL_FISTS)
				leftForearm.GetComponent<SpriteRenderer>().sprite = steelLeftDown;
			else if(currentUpgrade == ArmUpgrade.HULK_FISTS)
				leftForearm.GetComponent<SpriteRenderer>().sprite = hulkLeftDown;
		}
			
		if (rightArmState == ArmState.UP)
		{
			if(currentUpgrade == ArmUpgrade.BOXING_GLOVES)
				rightForearm.GetComponent<SpriteRenderer>().sprite = boxingRightUp;
			else if(currentUpgrade == ArmUpgrade.STEEL_FISTS)
				rightForearm.GetComponent<SpriteRenderer>().sprite = steelRightUp;
			else if(currentUpgrade == ArmUpgrade.HULK_FISTS)
				rightForearm.GetComponent<SpriteRenderer>().sprite = hulkRightUp;
		}
		else if (rightArmState == ArmState.DOWN)
		{
			if(currentUpgrade == ArmUpgrade.BOXING_GLOVES)
				rightForearm.GetComponent<SpriteRenderer>().sprite = boxingRightDown;
			else if(currentUpgrade == ArmUpgrade.STEEL_FISTS)
				rightForearm.GetComponent<SpriteRenderer>().sprite = steelRightDown;
			else if(currentUpgrade == ArmUpgrade.HULK_FISTS)
				rightForearm.GetComponent<SpriteRenderer>().sprite = hulkRightDown;
		}
	}
}
