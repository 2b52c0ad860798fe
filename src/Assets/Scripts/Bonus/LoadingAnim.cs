/*
 * Cycles the attached Text component through the texts array, switching strings every delta
 * seconds of unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnim : MonoBehaviour
{
    public string[] texts;

    public float delta = 0.5f;

    private float nextTime;

    private int i;

    private Text txt;

    private void Awake()
    {
        txt = GetComponent < Text >();
        txt.text = texts[i];
        // Unscaled time keeps the animation running even when Time.timeScale is 0, for example
        // while the game is paused.
        nextTime = Time.unscaledTime + delta;
    }

    private void Update()
    {
        if (nextTime < Time.unscaledTime)
        {
            // The index wraps around. With 3 texts it goes 0→1→2→0, and texts must not be empty.
            i = (i+1) % texts.Length;
            txt.text = texts[i];
            nextTime = Time.unscaledTime + delta;
        }
    }
}
