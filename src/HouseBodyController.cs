using UnityEngine;

/// <summary>
/// Stops the arms following the cursor while the pointer is over the house body.
/// </summary>
public class HouseBodyController : MonoBehaviour
{
    public HouseController houseController;

    private void OnMouseEnter()
    {
        Debug.Log($"Entered house collider");
        // Moving the pointer off the house lets the arms follow again, unless the game keeps them
        // frozen.
        houseController.pointerOverBody = true;
    }

    private void OnMouseExit()
    {
        Debug.Log($"Exited house collider");
        houseController.pointerOverBody = false;
    }
}
