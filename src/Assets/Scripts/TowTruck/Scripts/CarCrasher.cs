/*
 * When this object's trigger meets a collider tagged "Crash", it snaps onto that object, becomes a
 * physics body, hides the target's mesh, changes the drive mode and stops the ContainerShip from
 * being driven.
 */
using UnityEngine;

public class CarCrasher : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Crash"))
        {
            // Parenting first makes the scale, position and rotation set below relative to the
            // Crash object.
            gameObject.transform.parent = col.transform;
            gameObject.transform.localScale = new Vector3(0.4166667f, 0.5666667f, 0.25f);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.GetComponent<BoxCollider>().enabled = true;
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            gameObject.transform.localRotation = Quaternion.identity;
            col.gameObject.GetComponent<MeshRenderer>().enabled = false;
            UIManager.Instance.btChangeDrive();
            GameController.Instance.btnCrash.SetActive(true);
            // A kinematic body and disabled control scripts stop the ContainerShip from moving.
            GameController.Instance.ContainerShip.GetComponent<RCCCarControllerV2>().enabled = false;
            GameController.Instance.ContainerShip.GetComponent<Rigidbody>().isKinematic = true;
            GameController.Instance.ContainerShip.GetComponent<TruckModes>().enabled = false;
            GameController.Instance.ContainerShip.GetComponent<TowTruckControls>().enabled = false;
        }
    }
}
