using Entitas;
using UnityEngine;

/// <summary>
/// Gives a new board its cell size and one entity per cell, at the cell's centre with row 0 at the
/// top.
/// </summary>
public class BoardSystem : IExecuteSystem
{
	public void Execute()
	{
		var pool = Pools.sharedInstance.core;
		foreach (var e in pool.GetEntities())
		{
			if (!e.hasBoard || e.hasGridSize)
			{
				continue;
			}

			var board = e.board;
			float width = board.width / board.cols;
			float height = board.height / board.rows;
			e.AddGridSize(width, height);

			var cells = new Entity[board.rows, board.cols];
			for (int r = 0; r < board.rows; r++)
			{
				for (int c = 0; c < board.cols; c++)
				{
					cells[r, c] = pool.CreateEntity()
						.AddParent(board.parent)
						.AddPosition(board.x + (c + 0.5f) * width, board.y + board.height - (r + 0.5f) * height);
				}
			}
			e.AddBoardEntities(cells);
		}
	}
}

/// <summary>
/// Spawns the prefab of an entity that has no view yet under its parent, and copies the position,
/// sprite and box onto its view.
/// </summary>
public class ViewSystem : IExecuteSystem
{
	public void Execute()
	{
		foreach (var e in Pools.sharedInstance.core.GetEntities())
		{
			if (e.hasPrefab && !e.hasView)
			{
				e.AddView(new ViewController(e.prefab.gameObject.Spawn(e.parent.transform)));
			}
			if (!e.hasView)
			{
				continue;
			}

			var view = e.view.controller.GetGameObject();
			if (e.hasPosition)
			{
				view.transform.position = new Vector3(e.position.x, e.position.y, 0);
			}
			if (e.hasSprite)
			{
				view.GetComponent<SpriteRenderer>().sprite = e.sprite.sprite;
			}
			if (e.hasBox)
			{
				view.transform.localScale = new Vector3(e.box.width, e.box.height, 1);
			}
		}
	}
}

/// <summary>
/// Lays out a shape's four tiles around its position, in the sprite of its colour.
/// </summary>
public class ShapeSystem : IExecuteSystem
{
	public void Execute()
	{
		foreach (var e in Pools.sharedInstance.core.GetEntities())
		{
			if (!e.hasShape || !e.hasView)
			{
				continue;
			}

			var root = e.view.controller.GetGameObject().transform;
			while (root.childCount < 4)
			{
				e.prefabChild.gameObject.Spawn(root);
			}

			var shape = e.shape.data;
			var sprite = Singleton<AssetManager>.Instance.GetSpriteGrid(e.colorID.value);
			for (int i = 0; i < 4; i++)
			{
				var tile = root.GetChild(i);
				tile.position = new Vector3(e.position.x + (shape.GetPosY(i) - shape.position.y) * e.gridSize.x,
					e.position.y - (shape.GetPosX(i) - shape.position.x) * e.gridSize.y, 0);
				tile.GetComponent<SpriteRenderer>().sprite = sprite;
			}
		}
	}
}

/// <summary>
/// Marks a cleared row's bar for destroying once its time has run out.
/// </summary>
public class RowFullSystem : IExecuteSystem
{
	public void Execute()
	{
		foreach (var e in Pools.sharedInstance.core.GetEntities())
		{
			if (e.hasRowFull)
			{
				e.rowFull.time -= Time.deltaTime;
				e.isDestroy |= e.rowFull.time <= 0;
			}
		}
	}
}

/// <summary>
/// Recycles the views of destroyed entities, with the tiles under them, and removes the entities.
/// </summary>
public class DestroySystem : IExecuteSystem
{
	public void Execute()
	{
		var pool = Pools.sharedInstance.core;
		foreach (var e in pool.GetEntities())
		{
			if (!e.isDestroy)
			{
				continue;
			}

			if (e.hasView)
			{
				var view = e.view.controller.GetGameObject().transform;
				while (view.childCount > 0)
				{
					view.GetChild(0).gameObject.Recycle();
				}
				view.gameObject.Recycle();
			}
			pool.DestroyEntity(e);
		}
	}
}
