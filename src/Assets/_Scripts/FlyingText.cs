/*
 * Shows a "+amount" label that slides from PosFrom to PosTo over three seconds, then hides and
 * clears itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyingText : MonoBehaviour
{
    public RectTransform myRect;
    public Vector2 PosFrom, PosTo;
    public Text txt;
    float MaxTime = 3.0f;
    float Timer;

	public void ShowMeTheMoney(int amount)
	{
		// Appends rather than replaces, so a second call while visible gives text like "+10+5".
		// OnEnable resets the position only when the object was inactive.
		txt.text += "+" + amount;
		gameObject.SetActive (true);
	}

    void OnEnable()
    {
        myRect.anchoredPosition = PosFrom;
        Timer = 0.0f;
    }

    void Update()
    {
        Timer += Time.deltaTime;
        if (Timer > MaxTime)
        {
            gameObject.SetActive(false);
            txt.text = string.Empty;
        }
        else
        {
            // The interpolation factor is Timer divided by 3, so the label is halfway at 1.5 s.
            myRect.anchoredPosition = Vector2.Lerp(PosFrom, PosTo, Timer / MaxTime);
        }
    }
}
