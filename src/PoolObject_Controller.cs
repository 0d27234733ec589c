/*
 * Returns _object, or this GameObject when none is assigned, to the pool under _name.
 */
using UnityEngine;

public class PoolObject_Controller : MonoBehaviour
{
    public GameObject _object;
    public string _name;
    public void ReturnToPool()
    {
        if (_object == null)
            _object = this.gameObject;
        GameResources.ReturnToPool(_name, _object);
        
    }
}
