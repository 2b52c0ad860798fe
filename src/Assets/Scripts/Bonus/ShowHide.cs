/*
 * Each frame, shows the objects in btns only while at least one non-null entry in menu is active
 * itself.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour
{
    public GameObject[] menu, btns;
    bool b;
    int i = 0;
	// Update is called once per frame
	void Update ()
    {
        // Resets the flag every frame, so the buttons hide as soon as no menu entry is active.
        b = false;
        foreach (GameObject o in menu)
        {
            if (o != null && o.activeSelf)
            {
                b = true;
            }
        }
        foreach (GameObject o in btns)
        {
            o.SetActive(b);
        }
    }
}
