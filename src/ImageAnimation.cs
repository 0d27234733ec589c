/*
 * Plays a sprite sequence on an Image, showing each sprite for playTime divided by the sprite
 * count. After the last sprite it either loops straight back to the first or, when useWaitTime is
 * set, hides the image for waitTime before starting again. When isRandom is set, waitTime is drawn
 * between the two random bounds. A negative _frameTimer stands for a hidden pause, and _frameIndex
 * -1 makes the next step land on sprite 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour
{
    public Image _image;
    public float playTime = 0.5f;
    public float waitTime = 5f;
    public float indexTime;
    public float delayTime = 0f;
    public Sprite[] sprites;
    public bool isRandom = false;
    public bool useWaitTime = true;
    public float random_MinWaitTime = 3f;
    public float random_MaxWaitTime = 5f;

    public bool _editor_FoldOut_Images;

    private float _frameTimer;
    private int _frameIndex;

    private void OnEnable()
    {
        _frameIndex = 0;
        // With a delay, the first sprite appears after delayTime + indexTime; with no delay,
        // sprite 0 shows at once, which throws if sprites is empty.
        if (delayTime != 0)
        {
            // A negative counter hides the image for delayTime. The first change comes after
            // delayTime + indexTime; it lands on index 0, as after the wait below.
            _frameIndex = -1;
            _frameTimer = -delayTime;
            _image.enabled = false;
        }
        else
        {
            _frameTimer = 0;
            _image.enabled = true;
            _image.sprite = sprites[_frameIndex];
        }
        if (isRandom)
        {
            waitTime = Random.Range(random_MinWaitTime, random_MaxWaitTime);
        }
        // With playTime 0.5 and 5 sprites, each sprite shows for 0.1 second.
        indexTime = playTime/sprites.Length;
    }

    void Update()
    {
        if (_image != null)
        {
            _frameTimer += Time.deltaTime;
            if (_frameTimer >= indexTime)
            {
                // The timer is reset to 0 rather than reduced by indexTime, so time left over from
                // a long frame is dropped.
                _frameTimer = 0;
                _frameIndex++;

                if (_frameIndex >= sprites.Length) // if reach last index
                {
                    if (useWaitTime) // useWaitTime
                    {
                        _frameIndex = -1;
                        if (isRandom)
                        {
                            waitTime = Random.Range(random_MinWaitTime, random_MaxWaitTime);
                        }
                        // With waitTime 4 and indexTime 0.1, the image stays hidden for 4.1
                        // seconds and then shows sprite 0.
                        _frameTimer = -waitTime;
                        _image.enabled = false;
                    }
                    else
                    {
                        _frameIndex = 0;
                        if (!_image.enabled)
                        {
                            _image.enabled = true;
                        }
                        _image.sprite = sprites[_frameIndex];
                    }
                }
                else
                {
                    if (!_image.enabled)
                    {
                        _image.enabled = true;
                    }
                    _image.sprite = sprites[_frameIndex];
                }
            }
        }
    }
}
