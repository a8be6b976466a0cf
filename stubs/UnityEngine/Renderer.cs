// Stand-in for the Unity engine: renderers keep their drawing settings; nothing is drawn.
namespace UnityEngine
{
	public enum SpriteMaskInteraction
	{
		None,
		VisibleInsideMask,
	}

	/// <summary>Abstract here so GetComponent&lt;Renderer&gt;() never adds a bare one.</summary>
	public abstract class Renderer : Component
	{
		int _sortingLayerID;

		public bool enabled = true;
		public int sortingOrder;
		public Material sharedMaterial { get; set; }

		public int sortingLayerID
		{
			get { return _sortingLayerID; }
			set { _sortingLayerID = value; }
		}

		public string sortingLayerName
		{
			get { return SortingLayer.IDToName(_sortingLayerID); }
			set { _sortingLayerID = SortingLayer.NameToID(value); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		Sprite _sprite;

		public Color color = Color.white;
		public bool flipX;
		public SpriteMaskInteraction maskInteraction;

		/// <summary>The drawn size in local units; follows the sprite's size.</summary>
		public Vector2 size;

		public Sprite sprite
		{
			get { return _sprite; }
			set
			{
				_sprite = value;
				if (!Object.IsNull(value))
				{
					size = value.bounds.size;
				}
			}
		}
	}

	public sealed class SpriteMask : Renderer
	{
		public Sprite sprite;
		/// <summary>When set, the mask acts on renderers from back to front sorting order/layer only.</summary>
		public bool isCustomRangeActive;
		public int frontSortingOrder;
		public int backSortingOrder;
		public int frontSortingLayerID;
		public int backSortingLayerID;
	}

	/// <summary>Art the project does not ship is a blank placeholder sprite: 1 x 1 world units, 100 px a unit.</summary>
	public sealed class Sprite : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
	}
}
