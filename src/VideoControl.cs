/*
 * Plays a prepared video over the scene and cleans up when it stops. StartPlay shows the video
 * image and close button, plays the video and pauses background music. Update polls the player and
 * calls EndPlay once playback is no longer running; EndPlay hides the UI, stops the video and
 * resumes the music.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoControl: MonoBehaviour
{
    public GameObject VideoImg, closeBtn;
    public VideoPlayer video;
    bool isPlaying, IsStarted;
    SettingsManager settingsMngr;
    // Start is called before the first frame update
    void Start()
    {
        settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        video.Prepare();
    }

    // Update is called once per frame
    void Update()
    {
        // IsStarted is cleared before EndPlay, so a stop is handled only once per StartPlay.
        if (IsStarted)
        {
            if (video.isPlaying)
            {
                isPlaying = true;
            }
            else
            {
                isPlaying = false;
                IsStarted = false;
                EndPlay();
            }
        }
    }

    public void StartPlay()
    {
        closeBtn.SetActive(true);
        VideoImg.SetActive(true);
        video.Play();
        IsStarted = true;
        settingsMngr.PauseBGM();
    }

    public void EndPlay()
    {
        closeBtn.SetActive(false);
        VideoImg.SetActive(false);
        video.Stop();
        settingsMngr.PlayBGM();
    }
}
