/*
 * Each LateUpdate, after Update has moved the target, copies the followed object's x and z while
 * keeping this object's own height.
 */
using UnityEngine;

public class ShadowFollow : MonoBehaviour
{
    [SerializeField]
    private Transform followObject = null;

    private Transform myTransform;

    private void Awake()
	{
        myTransform = transform;
	}

    private void LateUpdate()
	{
        myTransform.position = new Vector3(followObject.position.x, myTransform.position.y, followObject.position.z);
	}

}
