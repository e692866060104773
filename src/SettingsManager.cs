using UnityEngine;

/// <summary>
/// Sits on the "SettingPanel" object and owns the game's sounds: one-shot effects, a looping
/// particle sound and the background music.
/// </summary>
public class SettingsManager : MonoBehaviour {
	public AudioSource effectSrc, particleSrc, bgmSrc;
	public AudioClip clickClip, levelFinishClip, revealClip, dropClip;
	public AudioClip[] particleClips;

	public void BtnClickSnd() {
		effectSrc.PlayOneShot(clickClip);
	}
	public void LevelFinishSnd() {
		effectSrc.PlayOneShot(levelFinishClip);
	}
	public void RevealSnd() {
		effectSrc.PlayOneShot(revealClip);
	}
	public void DropSnd() {
		effectSrc.PlayOneShot(dropClip);
	}
	/// <summary>
	/// n indexes particleClips; the clip loops until StopSounds.
	/// </summary>
	public void PlayParticleSnd(int n) {
		particleSrc.clip = particleClips[n];
		particleSrc.loop = true;
		particleSrc.Play();
	}
	public void StopSounds() {
		particleSrc.Stop();
	}
	public void PauseBGM() {
		bgmSrc.Pause();
	}
	public void PlayBGM() {
		bgmSrc.UnPause();
	}
}
