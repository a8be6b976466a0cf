// Stand-in for the Unity engine: renderers keep their drawing settings; nothing is drawn.
namespace UnityEngine
{
	public enum SpriteMaskInteraction
	{
		None,
		VisibleInsideMask,
		VisibleOutsideMask,
	}

	public enum SpriteDrawMode
	{
		Simple,
		Sliced,
		Tiled,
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

		/// <summary>The world box of what is drawn (empty at the position when nothing is).</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		Sprite _sprite;

		public Color color = Color.white;
		public bool flipX;
		public bool flipY;
		public SpriteMaskInteraction maskInteraction;
		public SpriteDrawMode drawMode;

		/// <summary>The drawn size in local units; follows the sprite's size in Simple draw mode.</summary>
		public Vector2 size;

		public Sprite sprite
		{
			get { return _sprite; }
			set
			{
				_sprite = value;
				if (drawMode == SpriteDrawMode.Simple && !Object.IsNull(value))
				{
					size = value.bounds.size;
				}
			}
		}

		public override Bounds bounds
		{
			get
			{
				if (Object.IsNull(_sprite))
				{
					return base.bounds;
				}
				Vector3 s = transform.lossyScale;
				Vector3 local = drawMode == SpriteDrawMode.Simple ? _sprite.bounds.size : (Vector3)size;
				Vector3 c = _sprite.bounds.center;
				Vector3 p = transform.position;
				return new Bounds(new Vector3(p.x + c.x * s.x, p.y + c.y * s.y, p.z), new Vector3(System.Math.Abs(local.x * s.x), System.Math.Abs(local.y * s.y), 0f));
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
		public Rect rect = new Rect(0f, 0f, 100f, 100f);
	}
}
