/*
 * Shows a count sprite above a world position and counts it down: ShowCount sets the number and
 * plays the count animation, each CountDown lowers it and replays, and the stored callback runs
 * once the count drops below 1.
 */
using UnityEngine;
public class SkillCountsManager : MonoBehaviour
{
    public SpriteRenderer _image;
    public Animator _animator;
    public Sprite[] sprites_Count;
    Transform cachedTransform;
    int count;
    VoidDelegate onFinished;
    readonly string countAnimation="Ani_SkillCounts";
    readonly string hideAnimation="Hide";
    public void ShowCount(int aCount,Vector3 aPos,VoidDelegate aCallback=null)
    {
        onFinished=aCallback;
        if(cachedTransform==null)
        {
            cachedTransform=gameObject.transform;
        }
        cachedTransform.position=aPos+new Vector3(-0.5f,5f,-0.5f);
        count=aCount;
        // Counts above the sprite table are capped, e.g. 7 with 5 sprites shows 5; counts below 1
        // hide the object without running the callback.
        if(count>sprites_Count.Length)
        {
            count=sprites_Count.Length;
        }
        else if(count<1)
        {
            Hide();
            return;
        }
        // Sprites are indexed by count from 1: count 1 uses the first sprite.
        _image.sprite=sprites_Count[count-1];
        _animator.PlayInFixedTime(countAnimation);
        SoundManager.Instance.PlayEffect(List_EffectSound.SkillCount);
    }
    [Obfuscator.Attribute.DoNotRename]
    public void CountDown()
    {
        count--;
        if(count<1)
        {
            if(onFinished!=null)
            {
                onFinished();
            }
        }
        else
        {
            SoundManager.Instance.PlayEffect(List_EffectSound.SkillCount);
            _image.sprite=sprites_Count[count-1];
            _animator.PlayInFixedTime(countAnimation);
        }
    }
    public void Hide()
	{
        onFinished=null;
        _animator.PlayInFixedTime(hideAnimation);
    }
	public void ReturnToPool()
	{
		onFinished=null;
		GameResources.ReturnToPool(gameObject.name,gameObject);
    }
}
