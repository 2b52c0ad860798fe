/*
 * Moves this object toward target, in Update or, when isFixed is set, in FixedUpdate. With
 * isSmooth it closes mult × delta time of the remaining gap each step, for example about 1/60 at
 * 60 fps with mult 1, and otherwise it snaps to the target.
 */
using UnityEngine;

public class SmoothOnlyFollow : MonoBehaviour {
    public Transform target;
    public bool isFixed;
    public float distance;
    public float mult = 1;
    public bool isSmooth = true;
    
    public float minSqrDistance = 0.1f;
    void Start()
    {

    }
    void Update()
    {
        // The timeScale check stops following while the game is paused. FixedUpdate needs no such
        // check, as Unity does not call it at timeScale 0.
        if (!isFixed && Time.timeScale > 0)
        {
            if (isSmooth)
            {
                transform.position = Vector3.Lerp(transform.position, target.position, mult * Time.deltaTime);
            }
            else
            {
                transform.position = target.position;
            }
        }
    }
    void FixedUpdate()
    {
        if(isFixed)
        {
            if(isSmooth)
            {
                transform.position = Vector3.Lerp(transform.position, target.position, mult * Time.fixedDeltaTime);
            }
            else
            {
                transform.position = target.position;
            }
        }
       
        
    }
}
