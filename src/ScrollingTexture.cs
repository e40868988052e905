/*
 * Scrolls the main texture offset of this object's MeshRenderer material while playing and not
 * paused; pausing overrides playing without clearing it.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour
{
	public Vector2 scrollDirection = Vector2.zero;
	public float scrollSpeed;

	private Material _myMaterial = null;
	private bool _isScrolling = false;
	private bool _isPaused = false;

	void Awake()
	{
		MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
		_myMaterial = meshRenderer.material;
	}

	void Update()
	{
		if (!_isPaused)
		{
			if (_isScrolling)
			{
				// Scaled by four, so direction (1,0) at speed 0.5 moves the offset 2 units per
				// second.
				_myMaterial.mainTextureOffset += scrollDirection * scrollSpeed * (Time.deltaTime * 4f);
			}
		}
	}

	public void PlayScrolling()
	{
		_isScrolling = true;
	}

	public void StopScrolling()
	{
		_isScrolling = false;
	}

	public void PauseScrolling()
	{
		_isPaused = true;
	}

	public void UnpauseScrolling()
	{
		_isPaused = false;
	}
}
