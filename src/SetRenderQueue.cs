using UnityEngine;

/// <summary>
/// Sets the render queue for a certain objects.
/// This script is from http://wiki.unity3d.com/index.php?title=SetRenderQueueFromShader and updated to work with Unity 4.x.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	/// <summary>
	/// Each entry sets the render queue of the material at the same index; extra materials keep
	/// their own.
	/// </summary>
	[SerializeField] protected int[] m_queues = new int[]{3000};
	
	protected void Awake() {
		// Reading materials gives this renderer its own material instances.
		var mats = renderer.materials;
		for (var i = 0; i < mats.Length && i < m_queues.Length; ++i)
		{
			mats[i].renderQueue = m_queues[i];
		}
	}
}
