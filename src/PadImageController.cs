/*
 * Toggles an optional selection highlight object on and off; it starts hidden, and both calls do
 * nothing when no object is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PadImageController : MonoBehaviour
{
	public GameObject _selectImage;

	void Start()
	{
        HideSelectImage();
	}

    public void HideSelectImage()
    {
        if (_selectImage != null)
        {
            _selectImage.SetActive(false);
        }
    }

    public void ShowSelectImage()
    {
        if (_selectImage != null)
        {
            _selectImage.SetActive(true);
        }
    }
}
