/*
 * Shows a timed ground object on one map tile and retires it after lifeTime seconds. Activate
 * places it, shows only the child objects for the requested type, registers it in
 * MapData_Controller's groundHoneys list and reports it through NotifyHoney. Deactivate reverses
 * that and returns it to the "GroundObject" pool. Types other than GroundHoney also get a pooled
 * SkillCounts counter at the tile.
 */
using System;
using UnityEngine;

public class GroundHoney:MonoBehaviour
{
    [HideInInspector]
    public MapSaveUnit currentMap;
    public Animator _animator;

    public Info_GroundObject[] infos;
    private float currentTime;
    private bool isPlaying;

    private SkillCountsManager counts;
    private readonly String poolName = "GroundObject";

    private float lifeTime = 10.0f;

    /// <summary>
    /// 객체 생성시 셋팅
    /// </summary>
    public void Activate(GroundObejctType type,MapSaveUnit _map,float duration)
    {
        // duration is the lifetime in seconds; for non-honey types its whole part is also the number
        // shown by the counter.
        lifeTime = duration;
        currentMap = _map;
        transform.position = currentMap.position;
        for(int i=0;i<infos.Length;i++)
        {
            if(infos[i]._type==type)
            {
                // Several entries may share a type; every match is shown.
                infos[i]._object.SetActive(true);
            }
            else
            {
                infos[i]._object.SetActive(false);
            }
        }

        if (type == GroundObejctType.GroundHoney)
        {
            // The Animator float "Type" is 0 for honey and 1 for every other type.
            _animator.SetFloat("Type", 0.0f);
        }
        else
        {
            _animator.SetFloat("Type", 1.0f);
            GameObject countsObject = GameResources.SpawnFromPool("SkillCounts");
            if (countsObject != null)
            {
                counts = countsObject.GetComponent<SkillCountsManager>();
                if (counts != null)
                {
                    counts.ShowCount((int)duration,_map.position,null);
                }
            }
        }

        // The check keeps one list entry per instance when Activate runs again on an active
        // object.
        if (!MapData_Controller.Instance.groundHoneys.Contains(this))
        {
            MapData_Controller.Instance.groundHoneys.Add(this);
        }
        currentTime = 0.0f;
        isPlaying = true;
        MapData_Controller.Instance.NotifyHoney(true,this);
    }

    void Update()
    {
        if (isPlaying)
        {
            currentTime += Time.deltaTime;
            if (currentTime >= lifeTime)
            {
                Deactivate();
            }
        }
    }

    public void Deactivate(bool listErase = true)
    {
        isPlaying = false;

        if (listErase)
        {
            // With listErase false the entry stays in groundHoneys and the caller handles the
            // list; NotifyHoney(false) is still sent.
            if (MapData_Controller.Instance.groundHoneys.Contains(this))
            {
                MapData_Controller.Instance.groundHoneys.Remove(this);
            }
        }
        MapData_Controller.Instance.NotifyHoney(false,this);
        for (int i=0; i<infos.Length;i++)
        {
            infos[i]._object.SetActive(false);
        }
        // Returns the counter of this activation once; a later honey activation shows none.
        if (counts != null)
        {
            counts.ReturnToPool();
            counts = null;
        }
        GameResources.ReturnToPool(poolName, gameObject);
    }

    

}
