/*
 * Reparents a collider tagged "Container" to the hook on trigger contact, centers it, and enables
 * the autoTrigger at GameController's numPosition. Start saves the helper bone's parent and local
 * position for ReturnHelperBone to restore.
 */
using UnityEngine;

public class hook : MonoBehaviour {
    public Rigidbody jointTarget;
    public Joint jt;
    public Transform helpBoneTransform;
    public Transform pseudoCargoTransform;

    Vector3 helpBoneLocalPosition;

    public Container container;




    // Use this for initialization
    void Start () {
        pseudoCargoTransform = helpBoneTransform.parent;
        helpBoneLocalPosition = helpBoneTransform.localPosition;
    }

    void OnTriggerEnter(Collider coll)
    {
        Debug.Log("Hook has triggered with " + coll.gameObject.name);

        if (coll.CompareTag("Container"))
        {
            // The container moves with the hook until it is reparented elsewhere.
            coll.gameObject.transform.parent = transform;
            coll.gameObject.transform.localPosition = Vector3.zero;

            GameController.Instance.autoTriggers[GameController.Instance.numPosition].SetActive(true);
        }
    }

    public void ReturnHelperBone()
    {
        helpBoneTransform.parent = pseudoCargoTransform;
        helpBoneTransform.localPosition = helpBoneLocalPosition;
    }
}
