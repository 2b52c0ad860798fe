/*
 * When an object tagged "Car" enters the trigger, it freezes the container ship's rigidbody,
 * retags the ship as "Player" and marks the checkpoint as reached. It also updates the tutorial
 * text and swaps the checkpoint visuals.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public GameObject tubeObj;
    public GameObject containerObj;
    public GameObject redCheck;

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Car"))
        {
            // Making the rigidbody kinematic stops physics from moving the ship while the
            // container is being unloaded.
            GameController.Instance.ContainerShip.GetComponent<Rigidbody>().isKinematic = true;
            GameController.Instance.ContainerShip.tag = "Player";
            GameController.Instance.isCheckPoint = true;
            UIManager.Instance.tutorialText.text = "Unload container";
            tubeObj.SetActive(true);
            containerObj.SetActive(true);
            redCheck.SetActive(false);
        }
    }
}
