using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A basic class to tween a transform from one location to another.
/// </summary>
public class SimpleTweenAnimation : MonoBehaviour
{
    /// <summary>
    /// Local position of the start point
    /// </summary>
    public Vector3 startPos = Vector3.zero;	
    
    /// <summary>
    /// Local position of the end point
    /// </summary>
    public Vector3 endPos = Vector3.zero;		
    
    /// <summary>
    /// How long to tween for
    /// </summary>
    public float tweenTime = 1.0f;						

    /// <summary>
    /// Tween the transform to the starting position
    /// </summary>
    public void TweenToStart()
    {
        // Each call starts a new tween over tweenTime seconds. startPos and endPos are local, so
        // they are relative to the parent.
        HOTween.To(transform, tweenTime,
            new TweenParms().
                NewProp("localPosition", startPos)
                    );
    }

    /// <summary>
    /// Tween the transform to the end position
    /// </summary>
    public void TweenToEnd()
    {
        HOTween.To(transform, tweenTime,
             new TweenParms().
                 NewProp("localPosition", endPos)
                     );
    }
}
