/*
 * Moves truck parts from input axes: each part holds a value from 0 to 1 that blends its transform
 * between two limit transforms, by rotation or by position. Parts run in array order each frame. A
 * part moves only while every part it depends on sits at its required value; otherwise it keeps
 * its last pose. Start scales each part's speed by an upgrade level read from PlayerPrefs.
 */
using UnityEngine;

public class TowTruckControls : MonoBehaviour 
{
    [System.Serializable]
    public class ControlablePart
    {
        public string name;
        public string axis;
        public float currentValue;
        public Transform part;
        public Transform limitA;
        public Transform limitB;
        public bool isRotation;
        public float speedMultiplier;
        public bool copyValue;
        public int copyValueFrom;
        public int[] dependsOn;
        public float[] dependValues;
    }

    public ControlablePart[] controlableParts;

    private int i, j;
    private bool freeToMove;

	void Start () 
	{
        int truckIndex = GameController.Instance.TowTruckIndex;
        for(i = 0; i < controlableParts.Length; i++)
        {
            // Level 1, the default, gives (4+1)*0.2 = 1 and leaves speed unchanged; level 6
            // doubles it.
            controlableParts[i].speedMultiplier *= (4 + PlayerPrefs.GetInt("vehicle_" + truckIndex + "_upgrade_3", 1)) * 0.2f;
        }
    }
	

	void Update () 
	{
        for(i = 0; i < controlableParts.Length; i++)
        {
            freeToMove = true;

            for(j = 0; j < controlableParts[i].dependsOn.Length; j++)
            {
                // dependsOn holds indexes into controlableParts and pairs by position with
                // dependValues, matched within 0.001.
                if(Mathf.Abs(controlableParts[controlableParts[i].dependsOn[j]].currentValue - controlableParts[i].dependValues[j]) > 0.001f)
                {
                    freeToMove = false;
                }
            }

            if(freeToMove)
            {
                if(controlableParts[i].copyValue)
                {
                    // Reads the source's value from this frame if its index is lower, and last
                    // frame's value otherwise.
                    controlableParts[i].currentValue = controlableParts[controlableParts[i].copyValueFrom].currentValue;
                }
                else
                {
                    controlableParts[i].currentValue = Mathf.Clamp(controlableParts[i].currentValue + UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis(controlableParts[i].axis) *  controlableParts[i].speedMultiplier * Time.deltaTime, 0, 1);
                }

                if(controlableParts[i].isRotation)
                {
                    controlableParts[i].part.rotation = Quaternion.Slerp(controlableParts[i].limitA.rotation, controlableParts[i].limitB.rotation, controlableParts[i].currentValue);
                }
                else
                {
                    controlableParts[i].part.position = Vector3.Lerp(controlableParts[i].limitA.position, controlableParts[i].limitB.position, controlableParts[i].currentValue);
                }
            }
        }
	}
    
}
