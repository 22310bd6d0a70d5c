using UnityEngine;
/// <summary>
/// ExecuteInEditMode lets Awake push the saved layer and order onto the renderers in the editor as
/// well as at play time.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SortingLayer : MonoBehaviour
{
	/// <summary>
	/// The name representing the sorting layer of the renderer.
	/// </summary>
	[SortingLayer]
	[SerializeField]
	private string layerName = "Default";

	/// <summary>
	/// The sorting order within the assigned layer. The lower the order, the
	/// sooner it will be drawn. For example: an order of 0 will be drawn
	/// before an order of 1, and so on.
	/// </summary>
	[SerializeField]
	private int orderInLayer;

	private Renderer _renderer;

	#region MonoBehaviour Messages
	void Awake()
	{
		LayerName = layerName;
		OrderInLayer = orderInLayer;
	}

	// This function will be called when inspector values have changed
	void OnValidate()
	{
		LayerName = layerName;
		OrderInLayer = orderInLayer;
	}
	#endregion

	/// <summary>
	/// The name representing the sorting layer of the renderer.
	/// </summary>
	public string LayerName
	{
		get { return layerName; }
		set
		{
			layerName = value;
			// Sets every Renderer on this object, not only the one that RequireComponent
			// guarantees.
			foreach (var renderer in GetComponents<Renderer>())
				renderer.sortingLayerName = layerName;
		}
	}

	/// <summary>
	/// The renderer's order within a sorting layer. The lower the order, the
	/// sooner it will be drawn. For example: an order of 0 will be drawn
	/// before an order of 1, and so on.
	/// </summary>
	public int OrderInLayer
	{
		get { return orderInLayer; }
		set
		{
			orderInLayer = value;
			foreach (var renderer in GetComponents<Renderer>())
				renderer.sortingOrder = orderInLayer;
		}
	}
}

class SortingLayerAttribute : PropertyAttribute { }
