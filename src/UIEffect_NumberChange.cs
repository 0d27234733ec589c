/*
 * Shows one rolling digit with two stacked images inside a moving RectTransform, stepping one
 * digit at a time up or down, wrapping between 9 and 0, until a target digit is reached. SetNumber
 * places the digit outright after Reset and otherwise hands the value to QueueNumberChange, which
 * either starts a roll coroutine or retargets the running one. Only one roll coroutine runs at a
 * time: a roll in the other direction is flagged, and the running coroutine starts it when it
 * finishes. This is why the two coroutines can share _time, currentNumber and changeNumber. Reset
 * stops everything and clears the flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIEffect_NumberChange : MonoBehaviour
{
    public RectTransform _transform_Number;
    public Image _spriteNumber_Top;
    public Image _spriteNumber_Bottom;

    /// <summary>
    /// Becomes the y of pos_Top in Awake.
    /// </summary>
    public float _height;

    /// <summary>
    /// Progress of the current one-digit step, from 0 to just over 1; both coroutines use it, and
    /// they never run together.
    /// </summary>
    private float _time;

    private FontKind _font;
    /// <summary>
    /// During a step the top image shows currentNumber and the bottom image shows changeNumber;
    /// when no roll is under way both hold the same digit.
    /// </summary>
    private int currentNumber;
	private int changeNumber;
    private int targetIncreaseNumber;
    private int targetDecreaseNumber;

    /// <summary>
    /// Set while a roll in that direction is running, or is waiting to run after the other
    /// direction finishes.
    /// </summary>
    private bool doChangeIncrease;
    private bool doChangeDecrease;

    /// <summary>
    /// While false, the next SetNumber places its digit without animating.
    /// </summary>
    private bool isSet;

    public float _speed_Increase = 1f;
    public float _speed_Decrease = 1f;

    public Vector3 pos_Center = Vector3.zero;
    [SerializeField]
    private Vector3 pos_Top = new Vector3(0f, 103f, 0f);

    void Awake ()
    {
        // Replaces the serialized pos_Top, so at runtime only _height and pos_Center's x and z
        // decide it.
        pos_Top = new Vector3(pos_Center.x, _height, pos_Center.z);
    }
		
    /// <summary>
    /// StopAllCoroutines also drops a roll that was queued, and clearing isSet makes the next
    /// SetNumber jump straight to its digit.
    /// </summary>
    public void Reset ()
    {
        StopAllCoroutines();

        doChangeIncrease = false;
        doChangeDecrease = false;
        isSet = false;
        _transform_Number.localPosition = pos_Center;
    }
		
    /// <summary>
    /// number is expected to be 0 to 9: it indexes the sprite arrays, and a roll stops only when
    /// its wrapped digit equals the target. The sign of setKind picks the direction, with zero
    /// rolling upward. fontKind picks the sprite set; a font other than White_120px or score leaves
    /// the sprites untouched.
    /// </summary>
    public void SetNumber(int number, int setKind, FontKind fontKind)
	{
        _font = fontKind;

        // The first call after Reset only places the digit; later calls with a different value
        // animate toward it, and during a roll every call retargets it (currentNumber is then only
        // the digit passing by).
        if (!isSet)
        {
            isSet = true;
            currentNumber = number;
            changeNumber = number;

            if (setKind > 0)
            {
                targetIncreaseNumber = number;
            }
            else if (setKind < 0)
            {
                targetDecreaseNumber = number;
            }
            else
            {
                targetIncreaseNumber = number;
                targetDecreaseNumber = number;
            }

            _transform_Number.localPosition = pos_Center;

            if(_font == FontKind.White_120px)
            {
                _spriteNumber_Top.sprite = GameResources.NumberSprites[currentNumber];
                _spriteNumber_Bottom.sprite = GameResources.NumberSprites[changeNumber];
            }
            else if(_font == FontKind.score)
            {
                _spriteNumber_Top.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[currentNumber];
                _spriteNumber_Bottom.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[changeNumber];
            }
        }
        else if (currentNumber != number || doChangeIncrease || doChangeDecrease)
        {
            QueueNumberChange(number, setKind);
        }

        return;
	}

    /// <summary>
    /// Stores the new target for the direction given by the sign of setKind. A coroutine is started
    /// only when neither direction is rolling. If the other direction is rolling, the flag alone
    /// makes that coroutine start this one when it ends.
    /// </summary>
    public void QueueNumberChange(int number, int setKind)
    {
        if (setKind >= 0)
        {
            if (!doChangeIncrease)
            {
                targetIncreaseNumber = number;
                doChangeIncrease = true;
                if (!doChangeDecrease)
                {
                    StartCoroutine("DoChangeIncrease");
                }
            }
            else
            {
                // The running roll reads this at its next step end. A target it has already passed
                // makes it go round through the wrap: when rolling up 3→4 with a new target of 3,
                // it takes nine more steps after 4.
                targetIncreaseNumber = number;
            }
        }
        else if (setKind < 0)
        {
            if (!doChangeDecrease)
            {
                targetDecreaseNumber = number;
                doChangeDecrease = true;
                if (!doChangeIncrease)
                {
                    StartCoroutine("DoChangeDecrease");
                }
            }
            else
            {
                targetDecreaseNumber = number;
            }
        }
        return;
    }

    /// <summary>
    /// Each step puts currentNumber on the top image and the next lower digit on the bottom, then
    /// slides from pos_Center to pos_Top over 1/_speed_Decrease seconds. Example: from 2 to a
    /// target of 9 it steps 2→1, 1→0, 0→9 and stops.
    /// </summary>
    private IEnumerator DoChangeDecrease ()
    {
        _time = 0;

        currentNumber = changeNumber;

		changeNumber = changeNumber - 1;

		if (changeNumber < 0)
		{
			changeNumber = 9;
		}

        if (_font == FontKind.White_120px)
        {
            _spriteNumber_Top.sprite = GameResources.NumberSprites[currentNumber];
            _spriteNumber_Bottom.sprite = GameResources.NumberSprites[changeNumber];
        }
        else if (_font == FontKind.score)
        {
            _spriteNumber_Top.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[currentNumber];
            _spriteNumber_Bottom.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[changeNumber];
        }

        _transform_Number.localPosition = pos_Center;

		// _time is reset to 0 at every step end, so this loop exits only through the break once
		// the target digit is reached.
		while (_time <= 1f)
		{
			_transform_Number.localPosition = Vector3.Lerp (pos_Center, pos_Top, _time);

            _time += Time.deltaTime * _speed_Decrease;

            if(_time > 1)
			{
				_time = 0;
				_transform_Number.localPosition = pos_Top;
                if (changeNumber == targetDecreaseNumber)
                {
                    // Both images now hold the target digit, so whichever image is in view after
                    // the snap to pos_Top shows it.
                    currentNumber = changeNumber;
                    if (_font == FontKind.White_120px)
                    {
                        _spriteNumber_Top.sprite = GameResources.NumberSprites[currentNumber];
                        _spriteNumber_Bottom.sprite = GameResources.NumberSprites[changeNumber];
                    }
                    else if (_font == FontKind.score)
                    {
                        _spriteNumber_Top.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[currentNumber];
                        _spriteNumber_Bottom.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[changeNumber];
                    }
                    break;
                }
                else
                {
                    // The target is not reached yet, so the roll advances one more digit and
                    // restarts the slide from pos_Center.
                    currentNumber = changeNumber;

                    changeNumber = changeNumber - 1;

                    if (changeNumber < 0)
                    {
                        changeNumber = 9;
                    }

                    if (_font == FontKind.White_120px)
                    {
                        _spriteNumber_Top.sprite = GameResources.NumberSprites[currentNumber];
                        _spriteNumber_Bottom.sprite = GameResources.NumberSprites[changeNumber];
                    }
                    else if (_font == FontKind.score)
                    {
                        _spriteNumber_Top.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[currentNumber];
                        _spriteNumber_Bottom.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[changeNumber];
                    }

                    _transform_Number.localPosition = pos_Center;
                }
			}
			yield return null;
		}
		_transform_Number.localPosition = pos_Top;

        doChangeDecrease = false;

        // Starts a roll queued in the other direction while this one ran; its first step begins
        // from the digit just reached.
        if (doChangeIncrease)
        {
            StartCoroutine("DoChangeIncrease");
        }

        yield break;
	}

	/// <summary>
	/// Mirrors DoChangeDecrease, but counts up with 9 wrapping to 0 and slides from pos_Top to
	/// pos_Center over 1/_speed_Increase seconds per step. Example: from 8 to a target of 1 it
	/// steps 8→9, 9→0, 0→1.
	/// </summary>
	private IEnumerator DoChangeIncrease ()
	{
        _time = 0;

        currentNumber = changeNumber;

        changeNumber = changeNumber + 1;

		if (changeNumber > 9)
		{
			changeNumber = 0;
		}

        if (_font == FontKind.White_120px)
        {
            _spriteNumber_Top.sprite = GameResources.NumberSprites[currentNumber];
            _spriteNumber_Bottom.sprite = GameResources.NumberSprites[changeNumber];
        }
        else if (_font == FontKind.score)
        {
            _spriteNumber_Top.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[currentNumber];
            _spriteNumber_Bottom.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[changeNumber];
        }

        _transform_Number.localPosition = pos_Top;

		while (_time <= 1f)
		{
			_transform_Number.localPosition = Vector3.Lerp (pos_Top, pos_Center, _time);

            _time += Time.deltaTime * _speed_Increase;

            if(_time > 1)
			{
				_time = 0;
				_transform_Number.localPosition = pos_Center;

                if (changeNumber == targetIncreaseNumber)
                {
                    currentNumber = changeNumber;
                    if (_font == FontKind.White_120px)
                    {
                        _spriteNumber_Top.sprite = GameResources.NumberSprites[currentNumber];
                        _spriteNumber_Bottom.sprite = GameResources.NumberSprites[changeNumber];
                    }
                    else if (_font == FontKind.score)
                    {
                        _spriteNumber_Top.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[currentNumber];
                        _spriteNumber_Bottom.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[changeNumber];
                    }
                    break;
                }
                else
                {
                    currentNumber = changeNumber;
                    changeNumber = changeNumber + 1;
                    if (changeNumber > 9)
                    {
                        changeNumber = 0;
                    }
                    if (_font == FontKind.White_120px)
                    {
                        _spriteNumber_Top.sprite = GameResources.NumberSprites[currentNumber];
                        _spriteNumber_Bottom.sprite = GameResources.NumberSprites[changeNumber];
                    }
                    else if (_font == FontKind.score)
                    {
                        _spriteNumber_Top.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[currentNumber];
                        _spriteNumber_Bottom.sprite = GamePlaySceneResources.Instance.sprites_Number_Score[changeNumber];
                    }
                    _transform_Number.localPosition = pos_Center;
                }
			}
			yield return null;
		}
		// Ends at pos_Top like the decrease roll, with both images already on the target digit.
		_transform_Number.localPosition = pos_Top;

        doChangeIncrease = false;

        if (doChangeDecrease)
        {
            StartCoroutine("DoChangeDecrease");
        }

        yield break;
	}
}
