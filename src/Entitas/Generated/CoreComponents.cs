// Generated in the form of the Entitas code generator: the core pool and the typed members of its
// components that the scripts use.
using UnityEngine;

/// <summary>
/// Each id is an entity's slot for one component type, numbered 0 to 13 without gaps; the members
/// below pass these ids to GetComponent, HasComponent, AddComponent and ReplaceComponent.
/// </summary>
public static class CoreComponentIds
{
	public const int Board = 0;
	public const int PrefabChild = 1;
	public const int GridSize = 2;
	public const int BoardEntities = 3;
	public const int Prefab = 4;
	public const int Parent = 5;
	public const int Shape = 6;
	public const int ColorID = 7;
	public const int Position = 8;
	public const int Box = 9;
	public const int RowFull = 10;
	public const int Destroy = 11;
	public const int View = 12;
	public const int Sprite = 13;

	/// <summary>
	/// One more than the highest id, since it sizes every entity's component slots in the core
	/// pool; a new component would take id 14 and raise this to 15.
	/// </summary>
	public const int TotalComponents = 14;
}

public class Pools
{
	/// <summary>
	/// Scene.Build replaces this with a new Pools, and the systems read sharedInstance.core on
	/// every Execute, so they always work on the current pool.
	/// </summary>
	public static Pools sharedInstance = new Pools();

	public Entitas.Pool core = new Entitas.Pool(CoreComponentIds.TotalComponents);
}

namespace Entitas
{
	public partial class Entity
	{
		/// <summary>
		/// The typed getters cast the stored component to its class; the systems check the matching
		/// has* first where one exists.
		/// </summary>
		public BoardComponent board => (BoardComponent)GetComponent(CoreComponentIds.Board);
		public bool hasBoard => HasComponent(CoreComponentIds.Board);
		/// <summary>
		/// Arguments go in the order rows, cols, x, y, width, height, parent, with x and y the
		/// bottom-left corner; swapping any pair still compiles but changes the layout BoardSystem
		/// builds.
		/// </summary>
		public Entity AddBoard(int newRows, int newCols, float newX, float newY, float newWidth, float newHeight, Transform newParent) =>
			AddComponent(CoreComponentIds.Board, new BoardComponent { rows = newRows, cols = newCols, x = newX, y = newY, width = newWidth, height = newHeight, parent = newParent });

		public PrefabChildComponent prefabChild => (PrefabChildComponent)GetComponent(CoreComponentIds.PrefabChild);
		public Entity AddPrefabChild(GameObject newGameObject) =>
			AddComponent(CoreComponentIds.PrefabChild, new PrefabChildComponent { gameObject = newGameObject });

		public GridSizeComponent gridSize => (GridSizeComponent)GetComponent(CoreComponentIds.GridSize);
		public bool hasGridSize => HasComponent(CoreComponentIds.GridSize);
		public Entity AddGridSize(float newX, float newY) =>
			AddComponent(CoreComponentIds.GridSize, new GridSizeComponent { x = newX, y = newY });

		public BoardEntitiesComponent boardEntities => (BoardEntitiesComponent)GetComponent(CoreComponentIds.BoardEntities);
		public Entity AddBoardEntities(Entity[,] newBoard) =>
			AddComponent(CoreComponentIds.BoardEntities, new BoardEntitiesComponent { board = newBoard });

		public PrefabComponent prefab => (PrefabComponent)GetComponent(CoreComponentIds.Prefab);
		public bool hasPrefab => HasComponent(CoreComponentIds.Prefab);
		public Entity AddPrefab(GameObject newGameObject) =>
			AddComponent(CoreComponentIds.Prefab, new PrefabComponent { gameObject = newGameObject });

		public ParentComponent parent => (ParentComponent)GetComponent(CoreComponentIds.Parent);
		public Entity AddParent(Transform newTransform) =>
			AddComponent(CoreComponentIds.Parent, new ParentComponent { transform = newTransform });

		public ShapeComponent shape => (ShapeComponent)GetComponent(CoreComponentIds.Shape);
		public bool hasShape => HasComponent(CoreComponentIds.Shape);
		/// <summary>
		/// Shape, ColorID and Sprite have only Replace* setters, Position has both Add* and
		/// Replace*, and the rest have only Add*.
		/// </summary>
		public Entity ReplaceShape(Tetris.Shape newData) =>
			ReplaceComponent(CoreComponentIds.Shape, new ShapeComponent { data = newData });

		public ColorIDComponent colorID => (ColorIDComponent)GetComponent(CoreComponentIds.ColorID);
		public Entity ReplaceColorID(int newValue) =>
			ReplaceComponent(CoreComponentIds.ColorID, new ColorIDComponent { value = newValue });

		public PositionComponent position => (PositionComponent)GetComponent(CoreComponentIds.Position);
		public bool hasPosition => HasComponent(CoreComponentIds.Position);
		public Entity AddPosition(float newX, float newY) =>
			AddComponent(CoreComponentIds.Position, new PositionComponent { x = newX, y = newY });
		/// <summary>
		/// Every move builds a new PositionComponent instead of changing the stored one.
		/// </summary>
		public Entity ReplacePosition(float newX, float newY) =>
			ReplaceComponent(CoreComponentIds.Position, new PositionComponent { x = newX, y = newY });

		public BoxComponent box => (BoxComponent)GetComponent(CoreComponentIds.Box);
		public bool hasBox => HasComponent(CoreComponentIds.Box);
		public Entity AddBox(float newWidth, float newHeight) =>
			AddComponent(CoreComponentIds.Box, new BoxComponent { width = newWidth, height = newHeight });

		public RowFullComponent rowFull => (RowFullComponent)GetComponent(CoreComponentIds.RowFull);
		public bool hasRowFull => HasComponent(CoreComponentIds.RowFull);
		public Entity AddRowFull(float newTime) =>
			AddComponent(CoreComponentIds.RowFull, new RowFullComponent { time = newTime });

		/// <summary>
		/// Destroy carries no data: the getter only checks its presence, and the setter hands
		/// ReplaceComponent a new DestroyComponent for true and null for false. RowFullSystem ORs
		/// its expiry test into this flag, so a flag already set stays set there until
		/// DestroySystem removes the entity.
		/// </summary>
		public bool isDestroy
		{
			get => HasComponent(CoreComponentIds.Destroy);
			set => ReplaceComponent(CoreComponentIds.Destroy, value ? new DestroyComponent() : null);
		}

		public ViewComponent view => (ViewComponent)GetComponent(CoreComponentIds.View);
		public bool hasView => HasComponent(CoreComponentIds.View);
		/// <summary>
		/// ViewSystem adds the view once, for an entity with a prefab and no view; DestroySystem
		/// recycles its GameObject.
		/// </summary>
		public Entity AddView(ViewController newController) =>
			AddComponent(CoreComponentIds.View, new ViewComponent { controller = newController });

		public SpriteComponent sprite => (SpriteComponent)GetComponent(CoreComponentIds.Sprite);
		public bool hasSprite => HasComponent(CoreComponentIds.Sprite);
		public Entity ReplaceSprite(Sprite newSprite) =>
			ReplaceComponent(CoreComponentIds.Sprite, new SpriteComponent { sprite = newSprite });
	}
}
