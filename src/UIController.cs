/*
 * Holds the game's UI canvases and texts, which are assigned in the Inspector. Each phase of the
 * game turns its canvas on or off through a Show method. A few Set and Show methods also write
 * timers, vote progress or notice text using the format strings kept as fields. Start hides every
 * canvas, so nothing is visible until a caller shows it. Most methods only toggle a GameObject, so
 * they assume the matching field is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : Singleton<UIController>
{
    [Header("Player Split Screen")]
    public Canvas player1Canvas;
    public Canvas player2Canvas;
    public Canvas player3Canvas;
    public Canvas player4Canvas;
    [Header("Intro State")]
    public Canvas introCanvas;
    public Text introLine1Text;
    public Text introLine2Text;
    [Range(0.5f, 5.0f)]
    public float introDuration;
    [Header("Tutorial")]
    public Canvas tutorialCanvas;
    [Header("Day Adventure")]
    public Canvas adventureCanvas;
    public Image adventureSplitUpPanel;
    [Range(0.5f, 5.0f)]
    public float adventureSplitUpDuration;
    public Text adventureTimerText;
    [Header("Day Retreat")]
    public Canvas retreatCanvas;
    public Text retreatTimerText;
    [Header("Night Time Voting")]
    public Canvas introVoteCanvas;
    [Range(0.5f, 5.0f)]
    public float introVoteDuration;
    public Canvas nightTimeVoteCanvas;
    public Image nightTimeVoteProgressBar;
    [Header("PostVote")]
    public Canvas postVoteCanvas;
    public Text postVoteText;
    [Range(0.5f, 5.0f)]
    public float postVoteDuration;
    /// <summary>
    /// Shown instead of the format string when ShowPostVoteNotification gets player 0, which means
    /// nobody was voted off.
    /// </summary>
    public string postVoteSleepString = "No one was voted off!";
    /// <summary>
    /// {0} receives the player number; for example, player 2 gives "Player 2 has been voted off."
    /// </summary>
    public string postVoteStringFormat = "The tribe has spoken!\nPlayer {0} has been voted off.";
    [Header("Resource / Ration Delegation")]
    public Canvas resourceDelegationCanvas;
    [Header("Final Day")]
    public Canvas finalDayIntroCanvas;
    [Range(0.5f, 5.0f)]
    public float finalDayIntroDuration;
    public Canvas finalDayVoteCanvas;
    public Canvas finalDayHelicopter;
    public Image helicopterImage;
    public BladeRotation helicopterBladeRotation;
    [Header("Next Day Notification")]
    public Canvas nextDayNotificationCanvas;
    public Text nextDayNotificationText;
    [Range(0.5f, 5.0f)]
    public float nextDayNotificationDuration;
    /// <summary>
    /// ShowNextDayNotification passes the day count as {0} and "day" or "days" as {1}, so with this
    /// default, day 3 reads "3 Days Until Evac...".
    /// </summary>
    public string nextDayNotificationStringFormat = "{0} Days Until Evac...";
    [Header("Victory Condition")]
    public Canvas outroWinCanvas;
    public Canvas outroFailCanvas;
    public Canvas outroVoteOutCanvas;
    public Canvas earlyGameOverCanvas;
    public Canvas outroVoteStatusCanvas;
    public Text outroVoteStatusP1Text;
    public Text outroVoteStatusP2Text;
    public Text outroVoteStatusP3Text;
    public Text outroVoteStatusP4Text;
    [Header("Debug Stuff")]
    public Canvas nyiCanvas;
    public Text nyiText;

    /// <summary>
    /// The protected constructor keeps outside code from creating the controller with new.
    /// </summary>
    protected UIController() { } // Changed for Singleton<>

    // Use this for initialization
    void Start ()
    {
        // The player split-screen canvases start hidden along with every phase canvas below, so
        // the first game state decides what appears.
        player1Canvas.gameObject.SetActive( false );
        player2Canvas.gameObject.SetActive( false );
        player3Canvas.gameObject.SetActive( false );
        player4Canvas.gameObject.SetActive( false );

        ShowIntroCanvas( false );
        ShowAdventureCanvas( false );
        ShowResourceDelegationCanvas( false );
        ShowNextDayNotification( false, 0 );
        ShowFinalDayIntro( false );
        ShowOutroFail( false );
        ShowOutroWin( false );
        ShowNYICanvas( false, string.Empty );
        ShowPostVoteNotification( false, 0 );
        ShowFinalDayHelicopter( false );
        ShowFinalDayVote( false );
        ShowNightTimeVote( false );
        ShowIntroCanvas( false );
        ShowRetreatCanvas( false );
        ShowTutorialCanvas( false );
        ShowOutroVoteStatusCanvas( false );
    }

    public void ShowTutorialCanvas(bool show)
    {
        tutorialCanvas.gameObject.SetActive( show );
    }

    // Update is called once per frame
    void Update ()
    {
	
	}

    public void ShowIntroCanvas(bool show)
    {
        introCanvas.gameObject.SetActive( show );
    }

    public void ShowAdventureCanvas(bool show)
    {
        adventureCanvas.gameObject.SetActive( show );
        // The split-up panel is hidden every time, whether the canvas is shown or hidden, so a
        // caller must turn the panel on after showing the canvas.
        adventureSplitUpPanel.gameObject.SetActive( false );
    }

    public void SetAdventureTime(float adventureTime)
    {
        // Unlike most methods here, this one quietly does nothing when no timer text is assigned.
        if (adventureTimerText == null) { return; }

        // Shows three decimals; for example, 12.3456 becomes "12.346".
        adventureTimerText.text = string.Format( "{0:0.000}", adventureTime );
    }

    public void ShowRetreatCanvas(bool show)
    {
        retreatCanvas.gameObject.SetActive( show );
    }

    public void SetRetreatTime(float time)
    {
        if (retreatTimerText == null) { return; }

        // Rounds to a whole number; for example, 7.6 becomes "8".
        retreatTimerText.text = string.Format( "{0:0}", time );
    }

    public void ShowNYICanvas(bool show, string stateName)
    {
        nyiCanvas.gameObject.SetActive( false );
    }

    public void ShowResourceDelegationCanvas(bool show)
    {
        resourceDelegationCanvas.gameObject.SetActive( show );
    }

    public void ShowNextDayNotification(bool show, int day)
    {
        nextDayNotificationCanvas.gameObject.SetActive( show );
        // The text is rewritten even when hiding, so Start's call with day 0 fills it with the
        // singular wording.
        nextDayNotificationText.text = string.Format( nextDayNotificationStringFormat, day, day > 1 ? "days" : "day" );
    }

    public void ShowPostVoteNotification(bool show, int player)
    {
        postVoteCanvas.gameObject.SetActive( show );
        // Player 0 is the "no one voted off" case; any other value is put into the format.
        if (player == 0)
        {
            postVoteText.text = postVoteSleepString;
        }
        else
        {
            postVoteText.text = string.Format( postVoteStringFormat, player );
        }
    }

    public void ShowFinalDayIntro(bool show)
    {
        finalDayIntroCanvas.gameObject.SetActive( show );
    }
    public void ShowFinalDayHelicopter(bool show)
    {
        finalDayHelicopter.gameObject.SetActive( show );
    }

    public void ShowFinalDayVote(bool show)
    {
        finalDayVoteCanvas.gameObject.SetActive( show );
    }
    public void ShowNightTimeVote(bool show)
    {
        nightTimeVoteCanvas.gameObject.SetActive( show );
    }

    public void SetNightTimeVoteProgress(float amount)
    {
        // Unity clamps Image.fillAmount to 0–1, so callers pass a fraction of the vote duration.
        nightTimeVoteProgressBar.fillAmount = amount;
    }

    public void ShowIntroVote(bool show)
    {
        introVoteCanvas.gameObject.SetActive( show );
    }

    public void ShowOutroWin(bool show)
    {
        outroWinCanvas.gameObject.SetActive( show );
    }
    public void ShowOutroFail(bool show)
    {
        outroFailCanvas.gameObject.SetActive( show );
    }
    public void ShowEarlyGameOver(bool show)
    {
        earlyGameOverCanvas.gameObject.SetActive( show );
    }
    public void ShowOutroVoteOut(bool show)
    {
        outroVoteOutCanvas.gameObject.SetActive( show );
    }
    public void ShowOutroVoteStatusCanvas(bool show)
    {
        outroVoteStatusCanvas.gameObject.SetActive( show );
    }

}
