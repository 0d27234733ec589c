/*
 * Runs the watch-video button's cooldown. SaveData.VideoWatchTime marks when the cooldown ends,
 * and its distance from now decides between a grayed button with a countdown and an active button
 * with its effect. Start and RefreshCoolTime check this once, and StartCoolTime enters the
 * cooldown at once. Update then redraws the two-digit images each frame until the end time passes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MainRightButtonsManager : MonoBehaviour
{
    public ButtonController button_OpenBox;
    public ButtonController button_WatchVideo;
    public GameObject effect_WatchVideo;

    TimeSpan timeSpan;
    bool cooltimeWork;
    public GameObject object_CoolTime;
    public Image[] image_CoolTime_Hour_WatchVideo;
    public Image[] image_CoolTime_Min_WatchVideo;
    public Image[] image_CoolTime_Sec_WatchVideo;

    int ten;
    int one;
    readonly string formatString = "{0:00}:{1:00}:{2:00}";

    // Start is called before the first frame update
    void Start()
    {
        RefreshCoolTime();
    }

    public void RefreshCoolTime()
    {
        AdmobTimer();
    }

    void AdmobTimer()
    {
        timeSpan = SaveData.VideoWatchTime - DateTime.Now;

        // A gap of exactly zero still counts as cooling; the next Update sees a negative span and
        // ends the cooldown.
        if (timeSpan.TotalSeconds < 0)
        {
            cooltimeWork = false;
            button_WatchVideo.SetGray(false);
            effect_WatchVideo.SetActive(true);
            object_CoolTime.SetActive(false);
        }
        else
        {
            cooltimeWork = true;
            button_WatchVideo.SetGray(true);
            effect_WatchVideo.SetActive(false);
            object_CoolTime.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (cooltimeWork == true)
        {
            timeSpan = SaveData.VideoWatchTime - DateTime.Now;

            if (timeSpan.TotalSeconds < 0)
            {
                cooltimeWork = false;
                button_WatchVideo.SetGray(false);
                effect_WatchVideo.SetActive(true);
                object_CoolTime.SetActive(false);
            }
            else
            {
                // Hours, minutes and seconds, so 1:05:30 reads as 01:05:30.
                ShowDigits(image_CoolTime_Hour_WatchVideo, (int)timeSpan.TotalHours);
                ShowDigits(image_CoolTime_Min_WatchVideo, timeSpan.Minutes);
                ShowDigits(image_CoolTime_Sec_WatchVideo, timeSpan.Seconds);
            }
        }
    }

    void ShowDigits(Image[] digitImages, int number)
    {
        // Hours come from TotalHours, so days fold into them: 4 days shows 96, and 5 days clamps
        // to 99.
        if (number > 99)
            number = 99;

        if (number >= 10)
        {
            // For 37, 37 * 0.1f is about 3.7, which truncates to ten = 3 and leaves one = 7.
            ten = (int)(number * 0.1f);
            one = number - ten * 10;
        }
        else
        {
            ten = 0;
            one = number;
        }

        digitImages[0].sprite = GameResources.NumberSprites[ten];
        digitImages[1].sprite = GameResources.NumberSprites[one];
    }

    public void StartCoolTime()
    {
        // Sets no end time itself. If VideoWatchTime is not already in the future, the next Update
        // turns the cooldown off again.
        object_CoolTime.SetActive(true);
        button_WatchVideo.SetGray(true);
        effect_WatchVideo.SetActive(false);
        cooltimeWork = true;
    }
}
