/*
 * Handles this object entering or leaving trigger zones. A "Parking" zone updates the tutorial
 * text, switches the truck through GameController, hides the arrow and the zone itself, and zeroes
 * the RCC UI input. A "Garbage" zone shows the up button only while inside.
 */
using UnityEngine;

public class TriggerController : MonoBehaviour
{

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Parking"))
        {
            UIManager.Instance.tutorialText.text = "勾起 " + GameController.Instance.yearCar.ToString() + " " + GameController.Instance.cars[GameController.Instance.indexCar].name + "这辆车销毁";
            GameController.Instance.truckChange();
            GameController.Instance.arrowObj.SetActive(false);
            // Deactivating the zone keeps it from firing again on a later entry.
            col.gameObject.SetActive(false);
            UIManager.Instance.rccUiController.input = 0f;
        }
        if (col.CompareTag("Garbage"))
        {
            GameController.Instance.btnUp.SetActive(true);
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Garbage"))
        {
            GameController.Instance.btnUp.SetActive(false);
        }
    }
}
