/*
 * Turns trigger hits on its path points into "next target" notifications: Awake subscribes to each
 * KTPoint's OnReachedPoint, and OnDestroy removes the same handlers. When a point is reached, the
 * listener gets the next point's position and the Helper that reached it, or (-1,-1,-1) after the
 * last point.
 */
using System;
using UnityEngine;

public class KTPath : MonoBehaviour
{
    public System.Action<Vector3, Helper> OnChangeTargetPoint;

    public KTPoint[] pathPoints;
    public string checkTag;

    void Awake()
    {
        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i].OnReachedPoint += OnReachedPoint;
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i].OnReachedPoint -= OnReachedPoint;
        }
    }

    void OnReachedPoint(KTPoint point, Helper worker)
    {
        // Only the first matching entry is used; a point that is not in the array raises nothing.
        for (int i = 0; i < pathPoints.Length; i++)
        {
            if (point == pathPoints[i])
            {
                if (pathPoints.Length - 1 > i)
                {
                    if (OnChangeTargetPoint != null)
                    {
                        OnChangeTargetPoint(pathPoints[i + 1].transform.position, worker);
                    }
                }
                else
                {
                    if (OnChangeTargetPoint != null)
                    {
                        OnChangeTargetPoint(Vector3.one * -1, worker);
                    }
                }
                break;
            }
        }
    }

    public Vector3 GetFirstPoint()
    {
        // Requires at least one point in the array.
        return pathPoints[0].transform.position;
    }
}
