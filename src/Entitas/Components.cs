using Entitas;
using UnityEngine;

/// <summary>
/// The board: its size in cells, bottom-left corner and size in world units, and its root.
/// </summary>
public class BoardComponent : IComponent
{
	public int rows;
	public int cols;
	public float x;
	public float y;
	public float width;
	public float height;
	public Transform parent;
}

/// <summary>
/// The prefab of the tiles that make up this entity (board cells, shape tiles).
/// </summary>
public class PrefabChildComponent : IComponent
{
	public GameObject gameObject;
}

/// <summary>
/// The size of one cell in world units.
/// </summary>
public class GridSizeComponent : IComponent
{
	public float x;
	public float y;
}

/// <summary>
/// The cell entities of the board, [row, col].
/// </summary>
public class BoardEntitiesComponent : IComponent
{
	public Entity[,] board;
}

public class PrefabComponent : IComponent
{
	public GameObject gameObject;
}

public class ParentComponent : IComponent
{
	public Transform transform;
}

public class ShapeComponent : IComponent
{
	public Tetris.Shape data;
}

public class ColorIDComponent : IComponent
{
	public int value;
}

public class PositionComponent : IComponent
{
	public float x;
	public float y;
}

/// <summary>
/// The view's size, set as its scale.
/// </summary>
public class BoxComponent : IComponent
{
	public float width;
	public float height;
}

/// <summary>
/// A cleared row's bar, destroyed once its time has run out.
/// </summary>
public class RowFullComponent : IComponent
{
	public float time;
}

public class DestroyComponent : IComponent { }

public class ViewComponent : IComponent
{
	public ViewController controller;
}

public class SpriteComponent : IComponent
{
	public Sprite sprite;
}

/// <summary>
/// The GameObject spawned for an entity.
/// </summary>
public class ViewController
{
	GameObject gameObject;

	public ViewController(GameObject gameObject)
	{
		this.gameObject = gameObject;
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}
}
