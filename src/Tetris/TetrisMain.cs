using System.Collections.Generic;
using UnityEngine;

namespace Tetris
{
	/// <summary>
	/// The rules of one game: the board of locked cells, the falling shape and the next one.
	/// </summary>
	public class TetrisMain
	{
		public enum State
		{
			NewShape,
			Falling,
			TouchGround,
			GameOver,
		}

		int rows;
		int cols;
		// -1 for an empty cell, else the colorID locked there.
		int[,] board;
		State state = State.NewShape;
		Shape currentShape;
		Shape nextShape;
		List<int> rowsClear = new List<int>();

		public TetrisMain(int rows, int cols)
		{
			this.rows = rows;
			this.cols = cols;
			board = new int[rows, cols];
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					board[r, c] = -1;
				}
			}
			currentShape = CreateShape();
			nextShape = CreateShape();
		}

		public State GetCurrentState()
		{
			return state;
		}

		public Shape GetCurrentShape()
		{
			return currentShape;
		}

		public Shape GetNextShape()
		{
			return nextShape;
		}

		public int GetBoard(int row, int col)
		{
			return board[row, col];
		}

		/// <summary>
		/// The rows that the last lock cleared, as they were numbered before the rows above dropped.
		/// </summary>
		public List<int> GetListRowClear()
		{
			return rowsClear;
		}

		/// <summary>
		/// Seconds between two falling steps: 0.5 at level 1, down to 0.05 at level 10.
		/// </summary>
		public float GetDelayTime(int level)
		{
			return 0.5f - 0.05f * (level - 1);
		}

		public int GetScorePerShape(int level)
		{
			return level;
		}

		public int GetScorePerRow(int level)
		{
			return 10 * level;
		}

		public void Tick()
		{
			switch (state)
			{
				case State.NewShape:
					state = State.Falling;
					break;
				case State.Falling:
					if (!MoveDown())
					{
						state = State.TouchGround;
					}
					break;
				case State.TouchGround:
					// A shape slid off its support during the lock delay falls on.
					if (Fits(currentShape.cells, 1, 0))
					{
						state = State.Falling;
					}
					else
					{
						Lock();
					}
					break;
			}
		}

		public bool Rotate()
		{
			var rotated = currentShape.RotatedCells();
			if (state == State.GameOver || !Fits(rotated, 0, 0))
			{
				return false;
			}

			currentShape.cells = rotated;
			return true;
		}

		public bool MoveLeft()
		{
			return Move(0, -1);
		}

		public bool MoveRight()
		{
			return Move(0, 1);
		}

		public bool MoveDown()
		{
			return Move(1, 0);
		}

		public bool CanMoveLeft()
		{
			return state != State.GameOver && Fits(currentShape.cells, 0, -1);
		}

		public bool CanMoveRight()
		{
			return state != State.GameOver && Fits(currentShape.cells, 0, 1);
		}

		bool Move(int rowStep, int colStep)
		{
			if (state == State.GameOver || !Fits(currentShape.cells, rowStep, colStep))
			{
				return false;
			}

			currentShape.position.x += rowStep;
			currentShape.position.y += colStep;
			return true;
		}

		/// <summary>
		/// Whether the current shape with these cells, moved by the steps, stays on empty board cells.
		/// </summary>
		bool Fits(int[] cells, int rowStep, int colStep)
		{
			for (int i = 0; i < 4; i++)
			{
				int r = currentShape.position.x + rowStep + cells[2 * i];
				int c = currentShape.position.y + colStep + cells[2 * i + 1];
				if (r < 0 || r >= rows || c < 0 || c >= cols || board[r, c] != -1)
				{
					return false;
				}
			}
			return true;
		}

		void Lock()
		{
			for (int i = 0; i < 4; i++)
			{
				board[currentShape.GetPosX(i), currentShape.GetPosY(i)] = currentShape.colorID;
			}

			// From the top down, so a cleared row's number is not changed by the clears above it.
			rowsClear.Clear();
			for (int r = 0; r < rows; r++)
			{
				if (IsRowFull(r))
				{
					rowsClear.Add(r);
					DropRowsAbove(r);
				}
			}

			currentShape = nextShape;
			nextShape = CreateShape();
			state = Fits(currentShape.cells, 0, 0) ? State.NewShape : State.GameOver;
		}

		bool IsRowFull(int row)
		{
			for (int c = 0; c < cols; c++)
			{
				if (board[row, c] == -1)
				{
					return false;
				}
			}
			return true;
		}

		void DropRowsAbove(int row)
		{
			for (int r = row; r >= 0; r--)
			{
				for (int c = 0; c < cols; c++)
				{
					board[r, c] = r > 0 ? board[r - 1, c] : -1;
				}
			}
		}

		/// <summary>
		/// A shape of a random type at the top middle of the board.
		/// </summary>
		Shape CreateShape()
		{
			var shape = new Shape((ShapeType)Random.Range(0, 7));
			shape.position.y = cols / 2 - 1;
			// The shapes that reach one row above their anchor start one row down.
			for (int i = 0; i < 4; i++)
			{
				if (shape.cells[2 * i] < 0)
				{
					shape.position.x = 1;
				}
			}
			return shape;
		}
	}
}
