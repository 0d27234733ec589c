/*
 * Moves a coin icon across the UI from a world position to a fixed UI goal in stages driven by
 * Update. It first waits, then flies with acceleration, then holds for one second before going
 * back to the "CoinEffect" pool. Launch sets up each run and must follow Awake, which caches the
 * transform and Animator it uses. The Animator integer "State" marks the stages as 0, 1 and 2, and
 * arrival credits one UI coin and plays a sound.
 */
using UnityEngine;

public class CoinEffect_Controller:MonoBehaviour
{
    enum MoveState
    {
        None,
        Ready,
        Move,
        Stop,
        Goal,
        Finish
    }
    private Transform _transform;
    private Animator _animator;

    private float _time;
    private float _time_delay;

    private bool _move;
    private MoveState _moveState;

    private Vector3 startPosition;
    /// <summary>
    /// Local position under CoinEffect_Parent, in pixels from screen centre, where every coin ends.
    /// </summary>
    private Vector3 goalPosition = new Vector3(890.0f, 152.0f, 0.0f);

    [SerializeField]
    private float distance;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float amount;

    private Vector3 screenPoint = new Vector3();
    private Vector3 uiPosition = new Vector3();

    void Awake()
    {
        _moveState = MoveState.None;
        screenPoint = Vector3.zero;
        _transform = transform;
        _animator = GetComponent<Animator>();
        _move = false;
    }

    void Update()
    {
        if(_moveState==MoveState.Ready)
        {
            _time += Time.deltaTime;
            // Ready lasts one second plus the delay given to Launch, so coins launched with rising
            // delays leave one after another.
            if (_time >= 1.0f + _time_delay)
            {
                _time = 0.0f;
                _moveState = MoveState.Move;
                _animator.SetInteger("State", 1);
            }
            
        }else if (_moveState == MoveState.Move)
        {
            _time += Time.deltaTime * speed;
            // speed grows with progress every frame, so the coin accelerates; it stays changed
            // until the next Launch recomputes it.
            speed *= (1.0f + _time * 0.3f);
            if (_time >= 1.0f)
            {
                _time = 0.0f;
                _move = false;
                _moveState = MoveState.Goal;
                // Snaps exactly onto the goal, since the last step usually carries _time past 1.
                _transform.localPosition = Vector3.Lerp(startPosition, goalPosition, 1.0f);
                _animator.SetInteger("State", 2);
                GamePlayManager.Instance.AddUiCoins(1);
                SoundManager.Instance.PlayEffect(List_EffectSound.CoinEffect);
            }
            else
            {
                _transform.localPosition = Vector3.Lerp(startPosition, goalPosition, _time);
            }
        }else if (_moveState == MoveState.Goal)
        {
            _time += Time.deltaTime;
            if (_time >= 1.0f)
            {
                _moveState = MoveState.Finish;
                GameResources.ReturnToPool("CoinEffect", gameObject);
            }
        }
        
    }

    public void FinishEffect()
    {
        _moveState = MoveState.Finish;
        GameResources.ReturnToPool("CoinEffect", gameObject);
    }

    public void Launch(Vector3 _pos,float delay)
    {
        _time_delay = delay;
        _transform.SetParent(GameObject.Find("CoinEffect_Parent").transform);
        _transform.localScale = Vector3.one;
        _transform.localRotation= Quaternion.Euler(Vector3.zero);
        _move = true;
        _moveState = MoveState.Ready;
        _time = 0.0f;
        screenPoint = GamePlayManager.Instance.uiCamera.WorldToViewportPoint(_pos + GamePlayManager.Instance.uiCamera.transform.position);
        // Viewport 0..1 becomes pixels from screen centre: width 1920 and x 0.75 give 1440 − 960 =
        // 480.
        uiPosition.x = screenPoint.x * Screen.width - Screen.width * 0.5f;
        uiPosition.y = screenPoint.y * Screen.height - Screen.height * 0.5f;
        startPosition = uiPosition;
        _transform.localPosition = startPosition;
        distance = Vector3.Distance(startPosition, goalPosition);
        // Shorter trips start slower: width 1920 and distance 960 give sqrt(1) × 1.5 = 1.5, about
        // 0.67 s of flight before acceleration.
        speed =Mathf.Sqrt((Screen.width*0.5f)/distance)*1.5f;
        _animator.SetInteger("State", 0);
    }

}
