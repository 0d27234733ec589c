/*
 * Scrolls two UI images left at one randomized speed, moving each ahead by twice _size once it
 * passes -_size, for an endless loop.
 */
using UnityEngine;
using UnityEngine.UI;
public class UICloudEffect : MonoBehaviour
{
    public Image[] _images;
    public float _speed;
    public float _size;
    float scrollSpeed = 0;

    Vector3 firstPosition, secondPosition;

    bool isReady = false;

    // Use this for initialization
    void Awake()
    {
        // The speed is picked once, within 10 of _speed; for example, _speed 50 gives 40 to 60.
        scrollSpeed = Random.Range(_speed - 10, _speed + 10);
        // Any other image count leaves isReady false, so Update does nothing.
        if (_images.Length == 2)
        {
            firstPosition = _images[0].transform.localPosition;
            secondPosition = _images[1].transform.localPosition;

            isReady = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isReady)
        {
            firstPosition.x -= Time.deltaTime * scrollSpeed;
            secondPosition.x -= Time.deltaTime * scrollSpeed;

            // With _size 100, an x of -102 becomes 98, landing behind the other image.
            if (firstPosition.x <= -_size)
            {
                firstPosition.x += _size * 2;
            }

            if (secondPosition.x <= -_size)
            {
                secondPosition.x += _size * 2;
            }

            _images[0].transform.localPosition = firstPosition;
            _images[1].transform.localPosition = secondPosition;
        }
    }
}
