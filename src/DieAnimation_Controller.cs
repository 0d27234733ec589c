/*
 * Runs a pooled death effect made of rigidbody pieces that can burst apart, then returns itself to
 * the pool named by _name after lifeTime seconds. Awake records each body's starting local pose
 * and the MeshRenderer on the same object, and OnDisable puts the pieces back at that pose so the
 * next use starts intact. OnEnable restarts the timer and, when addForce is set, scatters the
 * pieces, while PushBody nudges them all one way. SetTexture and the property-block methods reskin
 * every recorded renderer.
 */
using System;
using UnityEngine;

public class DieAnimation_Controller : MonoBehaviour
{
    public string _name;

    /// <summary>
    /// 자식 rigidbody
    /// </summary>
    public Rigidbody[] bodies;

    private MeshRenderer[] childMeshs;

    /// <summary>
    /// 파워 여부
    /// </summary>
    public Boolean addForce;

    private float elapsedTime;

    private Animator Dead_Animator;
    private Vector3 forceDirection;

    private Vector3[] bodiesPoints;
    private Vector3[] bodiesRotation;

    /// <summary>
    /// 파워
    /// </summary>
    /// 
    public float power = 1f;
    /// <summary>
    /// 사라지기전 효과 시간
    /// </summary>
    public float lifeTime = 3f;

    private MaterialPropertyBlock PropertyBlock;


    void Awake()
    {


        Dead_Animator = GetComponent<Animator>();

        // Includes a Rigidbody on this object itself, and this list replaces any assigned in the
        // Inspector.
        bodies = GetComponentsInChildren<Rigidbody>();



        if (bodies != null)
        {
            bodiesPoints = new Vector3[bodies.Length];
            bodiesRotation = new Vector3[bodies.Length];

            // Indexed like bodies; an entry is null where a body has no MeshRenderer, which the
            // loops below skip.
            childMeshs = new MeshRenderer[bodies.Length];

            for (int i = 0; i < bodies.Length; i++)
            {
                bodiesPoints[i] = bodies[i].transform.localPosition;
                bodiesRotation[i] = bodies[i].transform.localRotation.eulerAngles;

                childMeshs[i] = bodies[i].GetComponent<MeshRenderer>();
            }
        }

        PropertyBlock = new MaterialPropertyBlock();
    }

    void OnEnable()
    {
        if (Dead_Animator != null)
        {
            Dead_Animator.enabled = true;
        }
        elapsedTime = 0.0f;
        if (addForce)
        {
            ExplodeRandomly();
        }
    }

    void OnDisable()
    {
       
        elapsedTime = 0.0f;
        for (int i = 0; i < bodies.Length; i++)
        {
            bodies[i].transform.localPosition = bodiesPoints[i];
            bodies[i].transform.localRotation = Quaternion.Euler(bodiesRotation[i]);
        }
    }

    void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= lifeTime)
        {
            // Returns to the pool first, then applies the block made in Awake, which nothing in
            // this class fills.
            GameResources.ReturnToPool(_name, gameObject);
            ApplyStoredPropertyBlock();
        }
    }

    public void SetTexture(Texture texture)
    {
        for (int i = 0; i < childMeshs.Length; i++)
        {
            if (childMeshs[i] != null)
            {
                // Reading material gives each renderer its own material instance, so the texture
                // affects only this effect.
                childMeshs[i].material.mainTexture = texture;
            }
        }
    }


    public void ApplyPropertyBlock(MaterialPropertyBlock _materialPropertyBlock)
    {
        for (int i = 0; i < childMeshs.Length; i++)
        {
            if (childMeshs[i] != null)
            {
                childMeshs[i].SetPropertyBlock(_materialPropertyBlock);
            }
        }
    }

    public void ApplyStoredPropertyBlock()
    {

        ApplyPropertyBlock(PropertyBlock);
    }


    public void PushBody(Direction _direction)
    {
        if (_direction == Direction.Left)
        {
            // Every push is 0.01 × power as an impulse; any direction other than Left, Right or
            // Down pushes up.
            forceDirection = Vector3.left * 0.01f;
        }
        else if (_direction == Direction.Right)
        {
            forceDirection = Vector3.right * 0.01f;
        }
        else if (_direction == Direction.Down)
        {
            forceDirection = Vector3.down * 0.01f;
        }
        else
        {
            forceDirection = Vector3.up * 0.01f;
        }
        for (int i = 0; i < bodies.Length; i++)
        {
            bodies[i].AddForce(forceDirection * power, ForceMode.Impulse);
        }
    }

    public void ExplodeRandomly()
    {
        forceDirection = Vector3.zero;

        float value = 0.0f;

        for (int i = 0; i < bodies.Length; i++)
        {
            value = UnityEngine.Random.Range(1.0f, 2.0f);
            // Range with integer bounds excludes 2, so the sign is a coin flip.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                forceDirection.x = value;
            }
            else
            {
                forceDirection.x = -value;
            }


            value = UnityEngine.Random.Range(5.0f, 10.0f);
            forceDirection.y = value;


            value = UnityEngine.Random.Range(1.0f, 2.0f);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                forceDirection.z = value;
            }
            else
            {
                forceDirection.z = -value;
            }
            // Each body gets its own draw: x and z ±1..2 and y up 5..10, times power; for example
            // 1.5, 7 and −1.2 with power 2 give (3, 14, −2.4).
            bodies[i].AddForce(forceDirection * power, ForceMode.Impulse);
        }

    }
}
