/*
 * Decides when an ad may be shown, using two separate rules. Update adds frame time until 120
 * seconds have passed, then sets _ready_120Ads and stops counting until ResetTimer.
 * TryConsumeAdSlot allows at most three ads in total, one on every third call starting with the
 * first. Awake keeps the first instance, so the counts survive scene loads.
 */
using UnityEngine;

public class AdvertisementManager : MonoBehaviour 
{
    private static AdvertisementManager _instance;
    private readonly float AD_ACTIVE_TIME = 120.0f;
    private readonly int AD_AFTER_RECHARGE_ON_GAME_COUNT = 3;
    private const int AD_SHOW_MAX = 3;
    
    float _adsTime;

    public bool _ready_120Ads;//120초만에 true

    int adsCount;
    int totalAdsCount;

    public static AdvertisementManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AdvertisementManager)) as AdvertisementManager;
            }
            return _instance;
        }
    }

    void Awake()
    {
        // A copy from the scene loaded again leaves the kept manager and its counts in place.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    public void ResetTimer()
    {
        _adsTime = 0.0f;
        _ready_120Ads = false;
    }

    public bool TryConsumeAdSlot()
    {
        //광고 총3회
        if (totalAdsCount < AD_SHOW_MAX)
        {
            // The count grows even on calls that return false, but it stops once three slots have
            // been used.
            adsCount++;

            // With a step of 3, calls 1, 4 and 7 return true. After the third true, every later
            // call returns false.
            if ((adsCount % AD_AFTER_RECHARGE_ON_GAME_COUNT) == 1)
            {
                totalAdsCount++;
                return true;
            }
            else
            {            
                return false;    
            }
        }
        return false;
    }

    /// <summary>
    /// Start runs once for the kept instance, so the counts reset only when the game starts.
    /// </summary>
    void Start()
    {
        _ready_120Ads = false;
        _adsTime = 0.0f;

        adsCount = 0;
        totalAdsCount = 0;
    }

    void Update()
    {
        if (_ready_120Ads == false)
        {
            // Time.deltaTime is scaled, so the timer does not advance while Time.timeScale is 0.
            _adsTime += Time.deltaTime;

            if (_adsTime >= AD_ACTIVE_TIME)
            {
                _ready_120Ads = true;
            }
        }
    }
}
