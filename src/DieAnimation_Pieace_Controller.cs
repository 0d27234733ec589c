/*
 * Scales a piece up as it rises above its starting height and down as it falls below it.
 */
using UnityEngine;

public class DieAnimation_Pieace_Controller:MonoBehaviour
{

    private Transform _transform;
    private BoxCollider _coll;
    private float startY;
    private float scale;
    private Vector3 size;

    void Awake()
    {
        _transform = gameObject.transform;
        _coll = GetComponent<BoxCollider>();
        startY = _transform.localPosition.y;
        scale = 1.0f;
        size = _coll.size;
    }

    void Update()
    {
        
        _coll.size.Scale(size);

        // Half a unit of scale per unit of height: 1 unit up gives 1.5, and 2 units down gives 0.
        scale = 1.0f+(_transform.localPosition.y - startY) / 2.0f;
        _transform.localScale = new Vector3(scale, scale, scale);


    }

}
