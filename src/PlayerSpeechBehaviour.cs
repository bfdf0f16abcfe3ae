/*
 * Shows a timed speech bubble. ShowSpeechBubble activates it and sets its text, size and
 * countdown, and Update hides it once that countdown runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSpeechBehaviour : MonoBehaviour {
	public Image speechBubble;
	public Text speechText;
	public float speechDuration;
	private float speechTimer;
	const float defaultWidth = 880f;
	const float defaultHeight = 511f; 
	// Use this for initialization
	void Start () {
		speechBubble.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (!speechBubble.gameObject.activeSelf)
			return;
		speechTimer -= Time.deltaTime;
		if (speechTimer <= 0f)
			speechBubble.gameObject.SetActive(false);
	}

	public void ShowSpeechBubble(string message, float width = 1.0f, float height = 1.0f, float duration = 3.0f)
	{
		speechBubble.gameObject.SetActive(true);
		speechText.text = message;
		// Width and height scale the 880 by 511 base size, so 0.5 and 1 give 440 by 511.
		speechBubble.rectTransform.sizeDelta = new Vector2(defaultWidth * width, defaultHeight * height);
		speechTimer = duration;
	}
}
