/*
 * Full-screen Image fader used through static methods on one instance, which Awake stores.
 * FadeOut, FadeIn and FadeOutThenIn set the start colour, duration and timer and pick a state.
 * Update counts the timer down and calls the delegate stored for that state, which lerps the image
 * toward black or clear and returns to Idle when done. A fade-out with fadeOutThenIn set resets
 * the timer and goes straight into a fade-in from black.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ScreenFade : MonoBehaviour
{
    public enum FadeState
    {
        Idle,
        FadeIn,
        FadeOut,
        /// <summary>
        /// Count is not a state to enter; it sizes the delegate table, and Idle's slot stays null,
        /// so Update does nothing while idle.
        /// </summary>
        Count
    }

    private delegate void UpdateDelegate();
    /// <summary>
    /// Each Awake overwrites this, and the static methods use whichever instance was stored last.
    /// </summary>
    private static ScreenFade instance;

    Image fadeImage;
    FadeState currentState;
    float fadeTimer;
    float fadeDuration = 1.5f;
    bool hideAfterFade;
    UpdateDelegate[] updateDelegates;
    bool fadeOutThenIn;
    Color origFadeColor;
    
    // Static accessors
    public static FadeState CurrentState { get { return instance.currentState; } }

    void Awake()
    {
        instance = this;

        updateDelegates = new UpdateDelegate[(int)FadeState.Count];
        updateDelegates[(int)FadeState.FadeIn] = UpdateStateFadeIn;
        updateDelegates[(int)FadeState.FadeOut] = UpdateStateFadeOut;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        fadeImage = GetComponent<Image>();
        currentState = FadeState.Idle;
        fadeOutThenIn = false;
    }

    // per frame update
    void Update()
    {
        // Update the active state's time and proccess functions
        if (updateDelegates[(int)currentState] != null)
        {
            fadeTimer -= Time.deltaTime;
            updateDelegates[(int)currentState]();
        }
    }

    void UpdateStateFadeIn()
    {
        if (fadeDuration == 0f)
        {
            return;
        }

        // The fraction grows from 0 to 1 as the timer runs down, e.g. 0.25 seconds left of 1 gives
        // 0.75, three quarters of the way from black to clear; Color.Lerp clamps past 1.
        fadeImage.color = Color.Lerp(origFadeColor, Color.clear, 1.0f - fadeTimer / fadeDuration);

        // Finishing a fade-in always disables the image and clears fadeOutThenIn, whatever
        // hideAfterFade says.
        if (fadeImage.color.a <= Mathf.Epsilon)
        {
            fadeImage.color = Color.clear;
            fadeImage.enabled = false;
            fadeOutThenIn = false;
            currentState = FadeState.Idle;
        }
    }

    void UpdateStateFadeOut()
    {
        if (fadeDuration == 0f)
        {
            return;
        }

        fadeImage.color = Color.Lerp(origFadeColor, Color.black, 1.0f - fadeTimer / fadeDuration);

        // Ends once alpha is effectively 1; origFadeColor and fadeTimer are reset here so that a
        // chained fade-in starts from black with the full duration.
        if (1.0f - fadeImage.color.a <= Mathf.Epsilon)
        {
            fadeImage.color = Color.black;
            origFadeColor = Color.black;
            fadeTimer = fadeDuration;
            currentState = fadeOutThenIn ? FadeState.FadeIn : FadeState.Idle;

            // After a plain fade-out the black image stays shown unless hide was requested.
            if (hideAfterFade && currentState == FadeState.Idle)
            {
                fadeImage.enabled = false;
            }
        }
    }

    /// <summary>
    /// Starts the fade out.
    /// </summary>
    /// <param name="time">The fade out time.</param>
    public static void FadeOut(float time, bool hide = false)
    {
        instance.hideAfterFade = hide;
        instance.origFadeColor = Color.clear;
        instance.fadeDuration = time;
        instance.fadeTimer = instance.fadeDuration;
        instance.currentState = FadeState.FadeOut;
        // The image starts clear, so the fade-out rises from transparent.
        instance.fadeImage.color = Color.clear;
        instance.fadeImage.enabled = true;
    }

    /// <summary>
    /// Starts the fade in.
    /// </summary>
    /// <param name="time">The fade in time.</param>
    public static void FadeIn(float time, bool hide = false)
    {
        instance.hideAfterFade = hide;
        instance.origFadeColor = Color.black;
        instance.fadeDuration = time;
        instance.fadeTimer = instance.fadeDuration;
        instance.currentState = FadeState.FadeIn;
        instance.fadeImage.enabled = true;
        instance.fadeImage.color = Color.black;
    }

    /// <summary>
    /// Starts the fade out then in.
    /// </summary>
    /// <param name="time">The fade out time.</param>
    public static void FadeOutThenIn(float time, bool hide = false)
    {
        instance.hideAfterFade = hide;
        instance.fadeOutThenIn = true;
        FadeOut(time);
    }

    /// <summary>
    /// Hides the fade image.
    /// </summary>
    public static void HideFade()
    {
        // Stops any running fade at once by going to Idle and hiding the image.
        instance.currentState = ScreenFade.FadeState.Idle;
        instance.fadeImage.color = Color.clear;
        instance.fadeImage.enabled = false;
    }
}
