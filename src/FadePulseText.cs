/*
 * Pulses the alpha of the Text on this object, and of the first Image found on it or its children
 * if there is one, with the absolute sine of time since level load, so alpha swings between 0 and
 * 1 and a larger speed slows the pulse.
 */
using UnityEngine;
using UnityEngine.UI; 

public class FadePulseText : MonoBehaviour 
{ 
	float timer;
	Text textComponent;
    Image imageComponent;
    float alpha;
	
	public float speed = 1.5f;

	// Use this for initialization
	void Start () 
	{
		textComponent = GetComponent<Text>();
        imageComponent = GetComponentInChildren<Image>();
	}
	
	// Update is called once per frame
	void Update () 
	{ 
		// With speed 1.5 the alpha returns to 0 every 1.5π seconds, about 4.7 seconds.
		alpha = Mathf.Sin (Time.timeSinceLevelLoad / speed);
		textComponent.color= new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, Mathf.Abs( alpha) );	
        if (imageComponent != null)
        {
            imageComponent.color = new Color(imageComponent.color.r, imageComponent.color.g, imageComponent.color.b, Mathf.Abs(alpha));
        }
	}
}
