using UnityEngine;

public class CloundOnBox_Sprite : MonoBehaviour
{
    public RectTransform _cloud;
    public RectTransform _shadow;
    public Vector2 startPosition;//原始位置
    public float minY = -6.5f;
    public float maxY = -3.5f;
    public float startPositionX = 1f;//原始位置X

    public float finishX = -6f;//结束的X

    public float speed = 1f;//移动速度
    private Vector3 velocity;
    private Vector3 shadowOffset;

    private float scaleSpeed = 0.05f;
    public float startRandPos = 0.25f;//初始坐标左右随机范围
    private float shadowBaseOffsetY = -30;
    private int scaleDirection = 1;

    // Use this for initialization
    void Start()
    {
        // Random horizontal jitter of up to startRandPos either side of the placed position.
        _cloud.localPosition += new Vector3(Random.Range(-startRandPos, startRandPos), 0, 0);
        _cloud.localPosition = new Vector3(_cloud.localPosition.x, Random.Range(minY, maxY), 0);
        // velocity uses speed before it is randomised; Update rebuilds velocity each frame, so the
        // random speed takes effect from the first frame.
        velocity = new Vector3(speed, 0, 0);
        shadowOffset = new Vector3(0, shadowBaseOffsetY + Random.Range(-15f, 5f), 0);
        speed = Random.Range(10f, 20);
        scaleSpeed = Random.Range(0.01f, 0.03f);
    }

    // Update is called once per frame
    void Update()
    {
        velocity = new Vector3(-speed, 0);
        // The cloud moves toward negative x, from startPositionX to finishX, so it respawns at
        // startPositionX once x reaches finishX, with new height, shadow offset, speed and scale speed.
        if (_cloud.localPosition.x <= finishX)
        {
            _cloud.localPosition = new Vector3(startPositionX, Random.Range(minY, maxY), 0f);
            // Shadow sits 45 to 25 units below the cloud, from -30 plus a value in [-15, 5].
            shadowOffset = new Vector3(0, shadowBaseOffsetY + Random.Range(-15f, 5f), 0);
            speed = Random.Range(10f, 20);
            scaleSpeed = Random.Range(0.01f, 0.03f);
        }
        _cloud.localPosition += velocity * Time.deltaTime;
        //更新阴影
        if (_shadow != null)
        {
            _shadow.localPosition = _cloud.localPosition + shadowOffset;
        }

        // Scale y swings between about 0.28 and 0.3, reversing direction at either bound.
        if (scaleDirection == -1)
        {
            if (_cloud.localScale.y <= 0.28f)
            {
                scaleDirection = 1;
            }
        }
        if (scaleDirection == 1)
        {
            if (_cloud.localScale.y >= 0.3f)
            {
                scaleDirection = -1;
            }
        }
        _cloud.localScale += new Vector3(0, Time.deltaTime * scaleDirection * scaleSpeed, 0f);
    }
}
