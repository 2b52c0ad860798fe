/*
 * Stretches the horizontal positions of the listed objects to fit the current screen aspect ratio.
 * It scales each object's position as recorded at Awake, so repeated calls never compound.
 */
using UnityEngine;

public class Resizer : MonoBehaviour {
    public GameObject[] btn;
    public float w = 4f;
    public float h = 3f;
    float k = 1f;
    Vector3[] vbtn;
    float cw, ch;
    float ck;
    public void ResizeGUI()
    {
        // With w = 4 and h = 3, k is about 1.333. On a 1920×1080 screen ck is about 1.778, so each
        // x is multiplied by 1.333; on a 4:3 screen x is unchanged.
        k = w / h;
        cw = Screen.width;
        ch = Screen.height;
        ck = cw / ch;
        for (int i = 0; i < btn.Length; i++)
        {
            btn[i].transform.position = new Vector3(vbtn[i].x * ck / k, vbtn[i].y, vbtn[i].z);
        }
    }
    public void Awake()
    {

        vbtn = new Vector3[btn.Length];
        for (int i = 0; i < btn.Length; i++)
        {
            // Records the original positions before the first resize. ResizeGUI depends on these
            // values and must not run before this loop.
            vbtn[i] = btn[i].transform.position;
        }
        ResizeGUI();
    }
    public void Update()
    {
        // Pressing U applies the resize again after the screen size changes.
        if (Input.GetKeyDown(KeyCode.U))
        {
            ResizeGUI();
        }
    }
}
