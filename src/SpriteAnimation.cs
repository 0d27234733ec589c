/*
 * Plays a frame-by-frame sprite sequence on a SpriteRenderer. Enabling resets to the first frame,
 * sets the time per frame to playTime divided by the frame count, and, with isAutoPlay, starts
 * either a one-shot routine that returns the object to the pool after the last frame or a looping
 * routine that pauses between cycles. playRandom rerolls play and wait times within their min and
 * max ranges, and SetBalloonColor tints the renderer by item type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuaneLor;
public class SpriteAnimation : MonoBehaviour
{
	public string _name;
	public bool isRelease=true;
	public bool isAutoPlay=true;
	public SpriteRenderer _sprite;
	public bool isRepeat;
	public bool useWaitTime=true;
	public bool playRandom;
	public bool useDelayTime;
	public float playTime=0.5f;
	public float indexTime;
	public float delayTime;
	public float waitTime=5;
	public float min_playTime=0.3f;
	public float max_playTime=1.0f;
	public float min_WaitTime=3;
	public float max_WaitTime=5;
	public Sprite[] sprites;
	public bool _editor_FoldOut_Sprites;
	public Object _editor_Object_Sprites;
	public int loadSpriteIndex;
	public int loadSpriteCount;
	/// <summary>
	/// Falls back to the GameObject's name and caches it; this is the pool key ReleaseToPool uses.
	/// </summary>
	protected string AnimationName
	{
		get
		{
			if(string.IsNullOrEmpty(_name))
			{
				_name=gameObject.name;
			}
			return _name;
		}
	}
	protected float frameTimer;
	protected int frameIndex;
	void OnEnable()
	{
		frameIndex=0;
		frameTimer=0;
		// sprites needs at least one entry, since frame 0 is shown at once.
		_sprite.sprite=sprites[frameIndex];
		if(playRandom)
		{
			playTime=Random.Range(min_playTime,max_playTime);
		}
		// E.g. playTime 0.5 with 10 sprites gives 0.05 s per frame.
		indexTime=playTime/sprites.Length;
		if(isAutoPlay)
		{
			if(isRepeat)
			{
				waitTime=Random.Range(min_WaitTime,max_WaitTime);
				StartCoroutine(DoAnimInfinity());
			}
			else
			{			
				StartCoroutine(DoAnim());
			}
			
		}
	}
	protected virtual void OnPlayReset()
	{
		
	}
	public void RestartPlay()
	{
		frameIndex=0;
		if(useDelayTime)
		{
			// A negative start holds the first frame longer: delayTime 0.2 with indexTime 0.05
			// first advances after 0.25 s.
			frameTimer=-delayTime;
		}
		else
		{
			frameTimer=0;
		}
		_sprite.sprite=sprites[frameIndex];
		StartCoroutine(DoAnim());
	}
	public void StopPlay()
	{
		_sprite.sprite=null;
		ReleaseToPool();
	}
	IEnumerator DoAnim()
	{
		while(true)
		{
			if(_sprite==null)
			{
				break;
			}
			frameTimer+=Time.deltaTime;
			if(frameTimer>=indexTime)
			{
				// Resetting to 0 drops any overshoot, so long frames stretch the sequence instead
				// of skipping frames.
				frameTimer=0;
				frameIndex++;
				if(frameIndex>=sprites.Length)
				{
					// The last frame stays up for one indexTime before release.
					ReleaseToPool();
					break;
				}
				_sprite.sprite=sprites[frameIndex];
			}
			yield return null;
		}
	}
	IEnumerator DoAnimInfinity()
	{
		while(true)
		{
			if(_sprite==null)
			{
				break;
			}
			frameTimer+=Time.deltaTime;
			if(frameTimer>=indexTime)
			{
				frameTimer=0;
				frameIndex++;
				if(frameIndex >=sprites.Length)
				{
					frameIndex=0;
					if(useWaitTime)
					{
						// After wrapping, frame 0 is held for waitTime plus indexTime before the
						// next cycle.
						frameTimer=-waitTime;
					}
					else
					{
						frameTimer=0;
					}
					if(playRandom)
					{
						if(useWaitTime)
						{
							waitTime=Random.Range(min_WaitTime,max_WaitTime);
						}
						playTime=Random.Range(min_playTime,max_playTime);
						indexTime=playTime/sprites.Length;
					}
				}
				_sprite.sprite=sprites[frameIndex];
					
				
			}
			yield return null;
		}
	}
	public void ReleaseToPool()
	{
		if(isRelease)
		{
			GameResources.ReturnToPool(AnimationName,gameObject);
		}
	}
	public void SetBalloonColor(ItemType itemType)
	{
		// Alpha is 0.8 for every listed type; Score and Coin balloons share one tint, and other
		// types get opaque white.
		if(itemType==ItemType.Item_Balloon_Score)
		{
			_sprite.color=new Color(0.4f,0.8f,0.8f,0.8f);
		}
		else if(itemType==ItemType.Item_Balloon_Mud)
		{
			_sprite.color=new Color(0.4f,0.32f,0.24f,0.8f);
		}
		else if(itemType==ItemType.Item_Balloon_Water)
		{
			_sprite.color=new Color(0.2f,0.6f,0.8f,0.8f);
		}
		else if(itemType==ItemType.Item_Extra_E)
		{
			_sprite.color=new Color(1,0.2f,0.2f,0.8f);
		}
		else if(itemType==ItemType.Item_Extra_X)
		{
			_sprite.color=new Color(0.2f,1, 1,0.8f);
		}
		else if(itemType==ItemType.Item_Extra_T)
		{
			_sprite.color=new Color(0.0f,0.6f,1,0.8f);
		}
		else if(itemType==ItemType.Item_Extra_R)
		{
			_sprite.color=new Color(1,1,0.4f,0.8f);
		}
		else if(itemType==ItemType.Item_Extra_A)
		{
			_sprite.color=new Color(0.6f,1,0.6f,0.8f);
		}
		else if(itemType==ItemType.Item_Balloon_Coin)
		{
			_sprite.color=new Color(0.4f,0.8f,0.8f,0.8f);
		}
		else
		{
			_sprite.color=Color.white;
		}
	}
}
