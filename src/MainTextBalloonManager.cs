/*
 * Shows one randomly chosen balloon at a time: the loop displays it for five seconds, fires its
 * DoHide animation trigger, waits one more second, then picks again. Start hides every balloon,
 * sets currentIndex to -1 and calls Reset, which sets how many balloons may be drawn. All of them
 * are eligible when the player is logged in, otherwise all but the last two. The loop only begins
 * when StartBalloonLoop is called, and it then runs until the component stops it. _anis is indexed
 * in step with _balloons, so it needs at least as many entries.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainTextBalloonManager : MonoBehaviour {
    public GameObject[] _balloons;
    public Animator[] _anis;
    public void StartBalloonLoop() {
        StartCoroutine(BalloonLoop());
    }
    void Start() {
        currentIndex = -1;
        for (int i = 0; i < _balloons.Length; ++i) {
            _anis[i].SetTrigger("DoHide");
            _balloons[i].SetActive(false);
        }
        Reset();
    }
    public void Reset() {
        if (PlatformManager.Instance.IsLoggedIn) {
            visibleCount = _balloons.Length;
        } else {
            visibleCount = (_balloons.Length - 2);
        }
        // With currentIndex -1 (right after Start) this returns at once. Otherwise only a balloon
        // now outside the drawable range is hidden. For example, with 6 balloons after logging
        // out, visibleCount is 4 and index 4 or 5 gets DoHide.
        if (currentIndex < visibleCount) {
            return;
        }
        _anis[currentIndex].SetTrigger("DoHide");
    }
    /// <summary>
    /// The chosen balloon has any pending DoHide cleared so it does not hide as soon as it is
    /// shown; every other balloon is hidden and deactivated.
    /// </summary>
    void ShowBalloon(int index) {
        for (int i = 0; i < _balloons.Length; ++i) {
            if (i == index) {
                _anis[i].ResetTrigger("DoHide");
                _balloons[i].SetActive(true);
            } else {
                _anis[i].SetTrigger("DoHide");
                _balloons[i].SetActive(false);
            }
        }
    }
    IEnumerator BalloonLoop() {
        yield return new WaitForSeconds(1f);
        // Picking the same index again just draws again at once, with no wait. With only one
        // visible balloon, that one is shown again.
        while (true) {
            nextIndex = Random.Range(0, visibleCount);
            if (currentIndex != nextIndex || visibleCount <= 1) {
                currentIndex = nextIndex;
                ShowBalloon(currentIndex);
                yield return new WaitForSeconds(5f);
                _anis[currentIndex].SetTrigger("DoHide");
                yield return new WaitForSeconds(1f);
            }
        }
    }
    int visibleCount;
    int currentIndex;
    int nextIndex;
}
