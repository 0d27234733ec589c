/*
 * Spawns the pooled object named _createName at this object's position. It can also return this
 * object to the pool afterwards, and it drops the spawned reference straight away.
 */
using UnityEngine;

public class PoolObjectCreate_Controller : PoolObject_Controller
{
    public string _createName;
    GameObject _createObj;
    /// <summary>
    /// 作成して再生する【このオブジェクトを作成してから自身を開放します】
    /// </summary>
    public void SpawnThenRelease()
    {
        // Falls back to this GameObject when no object is set, as the base ReturnToPool does.
        if (_object == null)
            _object = this.gameObject;

        _createObj = GameResources.SpawnFromPool(_createName);
        _createObj.transform.position = this.transform.position;

        _createObj = null;
        GameResources.ReturnToPool(_name, _object);
        
    }
    /// <summary>
    /// 作成のみ【破棄せずに作成だけをします】
    /// </summary>
	public void CreateAtPosition()
	{
		_createObj = GameResources.SpawnFromPool(_createName);
		_createObj.transform.position = this.transform.position;
		_createObj = null;
	}
}
