/*
 * Base for the particle effects: subclasses override the empty Initialize, Deactivate, Play, Pause
 * and Stop and set _isPlaying, which IsPlaying reports.
 */
using UnityEngine;

public class BaseParticleEffect : MonoBehaviour
{
	protected bool _isPlaying;
	
	protected Transform _targetTrans;
	protected bool _isFollowTargetSet;
	
	public bool IsPlaying { get{ return _isPlaying; } }
	
	
	
	public virtual void Initialize()
	{}
	
	public virtual void Deactivate()
	{}
	
	public virtual void Play()
	{}
	
	public virtual void Pause()
	{}
	public virtual void Stop()
	{}
	
	public void SetTargetTransform(Transform pTransform)
	{
		_targetTrans = pTransform;
	}
}
