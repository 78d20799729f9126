/*
 * Moves moveTarget along a GoKit spline built from the movePath points over moveTime seconds. Over
 * the same time, lookTarget follows a second spline built from lookPath. The move tween's
 * completion destroys this GameObject, and the look tween has no completion callback. Both paths
 * need at least one point, because Start reads their first elements.
 */
using UnityEngine;

public class TrainMovement : MonoBehaviour 
{
    public Transform [] movePath;
    public Transform [] lookPath;
    public Transform lookTarget;
    public Transform moveTarget;
    public float moveTime;
    public float lookOffset = 0.1f;

	private GoSpline MoveSpline;
    private GoSpline LookSpline;

    // Use this for initialization
    void Start () 
    {
        Vector3[] mpath = new Vector3[movePath.Length];

        for( int i = 0; i < movePath.Length ; ++i)
        {
            mpath[i] = movePath[i].position;
        }

        MoveSpline = new GoSpline( mpath , false);

        // The target is placed on the first path point before the tween starts, so the motion
        // begins there.
        moveTarget.position = movePath[0].position;

        Go.to(moveTarget, moveTime, new GoTweenConfig().positionPath(MoveSpline, false).onComplete(OnComplete));
                               

        Vector3[] lpath = new Vector3[lookPath.Length];

        for( int i = 0; i < lookPath.Length; ++i)
        {
            lpath[i] = lookPath[i].position;
        }

        LookSpline = new GoSpline( lpath, false);

        // Before its own tween starts, the look target is put at the point a fraction lookOffset
        // of the way along the move spline, 0.1 by default.
        lookTarget.position = MoveSpline.getPointOnPath(lookOffset);

        Go.to(lookTarget, moveTime, new GoTweenConfig().positionPath(LookSpline, false));
	}

    void OnComplete (AbstractGoTween T)
    {
        Destroy(gameObject);
    }
}
