/*
 * Copies queue values onto the renderer's materials once, in Awake.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {

	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake() {
		var materials = GetComponent<Renderer>().materials;
		// Pairs by index; extra entries on either side are ignored.
		for (var i = 0; i < materials.Length && i < m_queues.Length; ++i) {
			materials[i].renderQueue = m_queues[i];
		}
	}
}
