/*
 * Reports a collider entering this point when its tag matches the parent KTPath's checkTag,
 * passing the point and that collider's Helper to OnReachedPoint.
 */
using System;
using UnityEngine;

public class KTPoint : MonoBehaviour
{
    public System.Action<KTPoint, Helper> OnReachedPoint;

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag(transform.parent.GetComponent<KTPath>().checkTag))
        {
            if (this.OnReachedPoint != null)
            {
                // The Helper passed on is null if the entering object has no Helper component.
                this.OnReachedPoint(this, other.gameObject.GetComponent<Helper>());
            }
        }
    }
}
