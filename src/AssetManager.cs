using Tetris;
using UnityEngine;

/// <summary>
/// The sprites of the grid cells, one per colour, and of the next-shape preview, one per shape type.
/// </summary>
public class AssetManager : Singleton<AssetManager>
{
	Sprite[] spritesGrid;
	Sprite[] spritesShape;

	public void Init()
	{
		spritesGrid = Resources.LoadAll<Sprite>("Grids");
		// Named after the shape types, so they load in the enum's order.
		spritesShape = Resources.LoadAll<Sprite>("Shapes");
	}

	public int GetRandomColorIndex()
	{
		return Random.Range(0, spritesGrid.Length);
	}

	public Sprite GetSpriteGrid(int id)
	{
		return spritesGrid[id];
	}

	public Sprite GetSpriteShape(ShapeType type)
	{
		return spritesShape[(int)type];
	}
}
