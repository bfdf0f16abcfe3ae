/*
 * Lets one player vote by controller during the night and final vote states. OnGameStateChanged,
 * registered with the NotificationCenter, sets canVote, the status image and which manager method
 * receives votes. Update maps buttons to votes and passes them to that method through CastVote.
 * SetVoteStatus colours the image to show a player's current vote. In the final vote, the menu
 * button locks the player in, and LockedIn reports that.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;


public class PlayerVoteBehaviour : MonoBehaviour
{
	public Image statusImage;
	public Text lockedInText;
	private InputDevice inputDevice;
	private PlayerController playerController;
	private delegate void VoteForPlayer(int voter, int votedFor);
	private VoteForPlayer voteForPlayerFn;
	public bool canVote;

	public bool CanVote()
	{
		return canVote && Singleton<GameManager>.Instance.InNightVoteState();
	}

	void Start()
	{
		canVote = false;
		playerController = GetComponent<PlayerController>();
		lockedInText.gameObject.SetActive(false);
		// Player numbers start at 1, so player N uses device N-1. Without a device, inputDevice
		// stays null and Update does nothing.
		if (InputManager.Devices.Count >= playerController.playerNumber)
			inputDevice = InputManager.Devices[playerController.playerNumber - 1];

		NotificationCenter.DefaultCenter.AddObserver(this, "OnGameStateChanged");
	}

	void Update()
	{
		if (inputDevice == null || !canVote)
			return;

		// Action3, Action4, Action1 and Action2 vote for players 1 to 4. If several are pressed in
		// one frame, each casts a vote in this order.
		if (inputDevice.Action3.WasPressed)
		{
			CastVote(playerController.playerNumber, 1);
		}
		if (inputDevice.Action4.WasPressed)
		{
			CastVote(playerController.playerNumber, 2);
		}
		if (inputDevice.Action1.WasPressed)
		{
			CastVote(playerController.playerNumber, 3);
		}
		if (inputDevice.Action2.WasPressed)
		{
			CastVote(playerController.playerNumber, 4);
		}
		if (inputDevice.MenuWasPressed)
		{
			if (Singleton<GameManager>.Instance.InNightVoteState())
			{
				CastVote(playerController.playerNumber, VoteManager.SleepVote);
			}
			else if (Singleton<GameManager>.Instance.InFinalVoteState())
			{
				AudioManager.PlayClip(Singleton<AudioManager>.Instance.lockInVotesClip, 0.3f);
				canVote = false;
				lockedInText.gameObject.SetActive(true);
			}
		}
	}

	private void CastVote(int voter, int votedFor)
	{
		AudioManager.PlayClip(Singleton<AudioManager>.Instance.castVoteClip, 0.1f);
		voteForPlayerFn(voter, votedFor);
	}

	public void SetVoteStatus(int playerNumber)
	{
		Debug.Log("Setting " + this.name + " vote color to: " + playerNumber.ToString());
		// White means no vote and black a sleep vote. Any other value shows the voted-for player's
		// colour.
		if (playerNumber == VoteManager.NoVote)
		{
			statusImage.color = Color.white;
		}
		else if (playerNumber == VoteManager.SleepVote)
		{
			statusImage.color = Color.black;
		}
		else
		{
			statusImage.color = Singleton<PlayerManager>.Instance.GetPlayer(playerNumber).playerColor;
		}

		statusImage.GetComponent<PulseScale>().Pulse(0.1f, 1.5f);
	}

	/// <summary>
	/// Outside the two vote states the vote target becomes null, so canVote must also turn false
	/// here to keep Update from calling CastVote.
	/// </summary>
	private void OnGameStateChanged(NotificationCenter.Notification e)
	{
		
		lockedInText.gameObject.SetActive(false);
		if (Singleton<GameManager>.Instance.InNightVoteState())
		{
			canVote = true;
			statusImage.gameObject.SetActive(true);
			statusImage.color = Color.white;
			voteForPlayerFn = Singleton<VoteManager>.Instance.VoteForPlayer;
		}
		else if (Singleton<GameManager>.Instance.InFinalVoteState())
		{
			canVote = true;
			statusImage.gameObject.SetActive(false);
			voteForPlayerFn = Singleton<PlayerManager>.Instance.SetFinalVoteStatus;
		}
		else
		{
			canVote = false;
			statusImage.gameObject.SetActive(false);
			voteForPlayerFn = null;
		}
	}

	public bool LockedIn()
	{
		return !canVote && Singleton<GameManager>.Instance.InFinalVoteState();
	}


}
