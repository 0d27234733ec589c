/*
 * Animates one coin from its parent's origin to a goal in phases run by Update: a random delay of
 * up to 0.3 s, a drift by a random offset that eases to zero over one second, an accelerating move
 * to the goal, and a scale pop to 1.3 and back. Enabling the object restarts the sequence. On
 * arrival it plays a sound and credits one coin, either through the main scene manager or by
 * saving the coin and syncing the gameplay UI.
 */
using UnityEngine;

public class CoinMoveToUI : MonoBehaviour
{
    public SpriteRenderer _sprite;
	private Transform _transform;
	[SerializeField]
	private MoveState _state;
	[SerializeField]
	private float _time;
	private Vector3 startPosition;

	float distance;
	float delayTime;
	Vector3 vector_Now;
	Vector3 vector_FirstPower;
	int goalIndex;

	Vector3 goalPosition = new Vector3(890f, 152f, 0f);

	float speed = 1f;

	public void SetGoalPosition(Vector3 position)
	{
		goalPosition = position;
	}

	Vector3 size_Big = new Vector3( 1.3f, 1.3f, 1f );

	void OnEnable()
	{
		if( _sprite == null )
		{
			_sprite = GetComponentInChildren<SpriteRenderer>();
		}
		_sprite.enabled = false;
		delayTime = Random.Range(0f, .3f);
		_time = 0;
		speed = 1f;
		_transform = this.gameObject.transform;
		_transform.localPosition = Vector3.zero;
		vector_Now = Vector3.zero;
		vector_FirstPower = new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), 0);
		vector_Now = vector_FirstPower;
		_state = MoveState.Ready;
		goalIndex = 0;
	}

	enum MoveState
	{
		None = 0,
		Ready,
		Show,
		Move,
		Goal,
	}

	void Update()
	{
		if (_state == MoveState.Ready)
		{
			_time += Time.deltaTime;
			if (_time >= delayTime)
			{
                _sprite.enabled = true;
				_time = 0f;
				_state = MoveState.Show;
			}
		}
		else if (_state == MoveState.Show)
		{
			_time += Time.deltaTime * speed;
			if (_time >= 1f)
			{
				_time = 0f;
				startPosition = _transform.localPosition;
				distance = Vector3.Distance( startPosition, goalPosition);
				// Farther goals take longer, but not in proportion: a 1080-wide screen and a
				// 540-unit distance give sqrt(1) * 1.5 = 1.5, a move of about two-thirds of a
				// second before acceleration.
				speed = Mathf.Sqrt(Screen.width * 0.5f / distance) * 1.5f;

				_state = MoveState.Move;
			}
			else
			{
				vector_Now = Vector3.Lerp(vector_FirstPower, Vector3.zero, _time);
			}
			_transform.localPosition += vector_Now;
		}
		else if (_state == MoveState.Move)
		{
			_time += Time.deltaTime * speed;
			
			// Speed compounds every frame and grows faster as _time rises, so the coin speeds up
			// toward the goal.
			speed *= 1f + _time * 0.1f;

			if (_time >= 1f)
			{
				_time = 0f;
				_state = MoveState.Goal;
				_transform.localPosition = goalPosition;
				SoundManager.Instance.PlayUniqueEffect(List_EffectSound.CoinEffect);

				if ( MainSceneManager.Instance != null )
				{
					MainSceneManager.Instance.IncrementDisplayedCoins();
				}
				else if ( ChangeSceneManager.Instance != null )
				{
					SaveData.AddCoin(1);
					GamePlayManager.Instance.SyncUiCoinsFromTotal();
				}
			}
			else
			{
				_transform.localPosition = Vector3.Lerp(startPosition, goalPosition, _time);
			}
		}
		else if (_state == MoveState.Goal)
		{
			_time += Time.deltaTime * 10f;
			if (goalIndex == 0)
			{
				if (_time >= 1f)
				{
					goalIndex++;
					_time = 0;
				}
				else
				{
					_transform.localScale = Vector3.Lerp(Vector3.one, size_Big, _time);
				}
			}
			else if (goalIndex == 1)
			{
				if (_time >= 1f)
				{
					goalIndex++;
					_time = 0;
					_state = MoveState.None;
					_sprite.enabled = false;
				}
				else
				{
					_transform.localScale = Vector3.Lerp(size_Big, Vector3.one, _time);
				}
			}
		}
	}
}
