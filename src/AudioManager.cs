/*
 * Holds the clips for each game event and plays them. Static helpers fire one-shot sounds at the
 * world origin through AudioSource.PlayClipAtPoint. Day and night music swap clips on one shared
 * source. Looped clips get their own GameObject, whose source the caller keeps and may fade out
 * through a coroutine run on this singleton.
 */
using System.Collections;
using UnityEngine;

public class AudioManager : Singleton<AudioManager> {
	protected AudioManager() {}

	[Header("Voting")]
	public AudioClip castVoteClip;
	public AudioClip lockInVotesClip;

	[Header("Rationing")]
	public AudioClip rationChangeResourceClip;
	public AudioClip rationFinaliseClip;
	public AudioClip rationChangePlayerClip;

	[Header("Notifications")]
	public AudioClip winGameClip;
	public AudioClip loseGameClip;
	public AudioClip retreatStateClip;

	[Header("Hazards")]
	public AudioClip barbedWireClip;
	public AudioClip[] brokenGlassClips;

	[Header("Background Music")]
	public AudioSource bgmSource;
	public AudioClip dayTimeMusicClip;
	public AudioClip nightTimeMusicClip;

	[Header("Player")]
	public AudioClip playerHurtClip;
	public AudioClip playerPassOutClip;
	public AudioClip playerCollectItemClip;
	public AudioClip playerConsumeFoodClip;
	public AudioClip playerConsumeMedsClip;
	public AudioClip playerDefectCoughClip;
	public AudioClip playerSprayPaintClip;

	[Header("Zombie")]
	public AudioClip zombieAttackClip;

	public static void PlayClip(AudioClip[] clips) {
		PlayClip(clips, 1);
	}

	public static void PlayClip(AudioClip[] clips, float volume) {
		// Picks one clip at random so repeated events vary; null or empty arrays play nothing.
		if (clips == null || clips.Length == 0) return;

		AudioSource.PlayClipAtPoint(clips[Random.Range(0, clips.Length)], Vector3.zero, volume);
	}

	public static void PlayClip(AudioClip clip) {
		PlayClip(clip, 1);
	}

	public void PlayDayTimeBGM() {
		bgmSource.clip = dayTimeMusicClip;
		bgmSource.Play();
	}

	public void PlayNightTimeBGM() {
		bgmSource.clip = nightTimeMusicClip;
		bgmSource.Play();
	}

	public static void PlayClip(AudioClip clip, float volume) {
		if (clip == null) return;

		AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
	}

	/// <summary>
	/// Returns the source so the caller can later stop it or pass it to FadeOutSource.
	/// </summary>
	public static AudioSource PlayLoopedClip(AudioClip audioClip, float volume) {
		GameObject go = new GameObject("AudioSource");
		AudioSource myAudio = go.AddComponent<AudioSource>();
		myAudio.clip = audioClip;
		myAudio.volume = volume;
		myAudio.loop = true;
		myAudio.Play();
		return myAudio;
	}

	public void FadeOutSource(AudioSource source, float duration) {
		StartCoroutine(FadeOutAudioSource(source, duration));
	}

	IEnumerator FadeOutAudioSource(AudioSource source, float duration) {
		float startVol = source.volume;
		float timer = duration;
		// Volume falls linearly with elapsed time; e.g. start 1, duration 2, after 1 second it is
		// 0.5. Once it reaches 0.01 or below, playback stops.
		while (source.volume > 0.01f) {
			source.volume = Mathf.Lerp(startVol, 0, (duration-timer)/duration);
			yield return new WaitForEndOfFrame();
			timer -= Time.deltaTime;
		}
		source.loop = false;
		source.Stop();
	}

}
