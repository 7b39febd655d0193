namespace Tetris
{
	public enum ShapeType { I, J, L, O, S, T, Z }

	/// <summary>
	/// A board cell: x is the row (0 at the top), y the column.
	/// </summary>
	public struct Cell
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// A falling shape: four cells given as row and column offsets from its anchor, position.
	/// </summary>
	public class Shape
	{
		// One row per ShapeType, row and column offset of each cell; each holds the anchor (0, 0),
		// so the anchor is on the board whenever the shape is.
		static readonly int[][] offsets =
		{
			new[] { 0, -1, 0, 0, 0, 1, 0, 2 },
			new[] { -1, -1, 0, -1, 0, 0, 0, 1 },
			new[] { -1, 1, 0, -1, 0, 0, 0, 1 },
			new[] { 0, 0, 0, 1, 1, 0, 1, 1 },
			new[] { 0, 0, 0, 1, 1, -1, 1, 0 },
			new[] { -1, 0, 0, -1, 0, 0, 0, 1 },
			new[] { 0, -1, 0, 0, 1, 0, 1, 1 },
		};

		public ShapeType type;
		public int colorID;
		public Cell position;
		internal int[] cells;

		public Shape(ShapeType type)
		{
			this.type = type;
			cells = offsets[(int)type];
		}

		public int GetPosX(int i)
		{
			return position.x + cells[2 * i];
		}

		public int GetPosY(int i)
		{
			return position.y + cells[2 * i + 1];
		}

		/// <summary>
		/// The cells turned a quarter clockwise about the anchor; an O looks the same either way.
		/// </summary>
		internal int[] RotatedCells()
		{
			if (type == ShapeType.O)
			{
				return cells;
			}

			var rotated = new int[8];
			for (int i = 0; i < 4; i++)
			{
				rotated[2 * i] = cells[2 * i + 1];
				rotated[2 * i + 1] = -cells[2 * i];
			}
			return rotated;
		}
	}
}
