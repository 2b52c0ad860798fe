using UnityEngine;

public class TextCooldown : MonoBehaviour {
    public bool isStart;
    private float timer;
	// Use this for initialization
	void Start () {
	
	}
	
    void OnEnable()
    {
        isStart = true;
    }
	// Update is called once per frame
	void Update () {
        if(isStart)
        {
            timer += Time.deltaTime;

            if(timer >= 5)
            {
                gameObject.SetActive(false);
                timer = 0;
                isStart = false;
            }
        }
	}
}
