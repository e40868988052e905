/*
 * Holds an Inspector-set array of shaders; Initialize has an empty body.
 */
using UnityEngine;

public class ShaderList : MonoBehaviour 
{
	public Shader[] shaderList;

	public void Initialize()
	{
	}
}
