/*
 * Models a play area as a byte grid and, given the enemy's cell, fills every open region the enemy
 * is not in. The constructor sizes the grid from the world extents and cell size and walls its
 * outer ring. FillMinimumRegion measures each open region with a marking flood, clears the marks,
 * fills the regions without the enemy, then recomputes the wall so it stays only where it touches
 * open cells. Filled cells are collected both as world positions and as row-flipped grid
 * positions, and the remaining methods convert between cells and world coordinates.
 */
using UnityEngine;
using System.Collections;

public class MeshProcesserClass {

	/// <summary>
	/// VISITED exists only while FindMinimumRegion measures regions; ResetVisited turns it back to
	/// UNFILLED.
	/// </summary>
	public const byte BOUNDARY = 8;
	public const byte UNFILLED = 0;
	public const byte VISITED = 2;
	public const byte FILLED = 1;

	public byte[,] grid;
	public int rows, cols;
	/// <summary>
	/// Column 0 sits at world x = -bX and row 0 at world y = bY, as getGuiVector shows.
	/// </summary>
	private int bX, bY;
	private float size;
	private ArrayList filledPoints, filledPointsGrid;
	private Vector2 enemyPosition;

	public MeshProcesserClass(int boundryX, int boundryY, float blockSize) {
		bX = boundryX;
		bY = boundryY;
		size = blockSize;
		// The +1 keeps a cell at both ends: bY=5, size=1 gives 11 rows; bY=4, size=1.5 gives
		// ceil(6.33) = 7.
		rows = (int) Mathf.Ceil (bY*2 / size + 1);
		cols = (int) Mathf.Ceil (bX*2 / size + 1);

		grid = new byte[rows, cols] ;
		filledPoints = new ArrayList ();
		filledPointsGrid = new ArrayList ();
		InitGrid ();
	}

	/// <summary>
	/// enemyPosition is compared with grid indices, so it must hold a column in x and a row in y.
	/// The returned list is the internal one, cleared and refilled on the next call.
	/// </summary>
	public ArrayList FillMinimumRegion(Vector2 enemyPosition) {
		this.enemyPosition = enemyPosition;
		filledPoints.Clear ();
		filledPointsGrid.Clear ();
		ArrayList points =  FindMinimumRegion ();
		foreach (Vector3 p in points) {
			int grX = (int) p.x;
			int grY = (int) p.y;
			// When a search meets the enemy cell it adds rows*cols and goes on past it, so that
			// region's total is at least rows*cols. Any region that never reaches the enemy is
			// smaller and gets filled.
			if (p.z < rows * cols)
				FillArray (grX, grY);
		}
		MakeBorder ();
		return filledPoints;
	}

	void InitGrid() {
		for (int i=0; i<rows; i++)
		for (int j=0; j<cols; j++) {
				if (i==0 || j == 0 || i == rows-1 || j == cols-1)
			    	grid[i,j] = BOUNDARY;
				else
					grid[i,j] = UNFILLED;
			}
	}

	/// <summary>
	/// Both ends are inclusive, so length L marks L+1 cells. There is no bounds check, so the line
	/// must fit inside the grid.
	/// </summary>
	void DrawVerticalLine(int startX, int startY, int length) {
		for (int i=startY; i<=startY+length; i++)
			grid[i, startX] = BOUNDARY;
	}

	void DrawHorizentalLine(int startX, int startY, int length) {
		for (int i=startX; i<=startX+length; i++)
			grid[startY, i] = BOUNDARY;
	}

	/// <summary>
	/// This is a recursive four-way fill. It stops only at FILLED or BOUNDARY, so VISITED cells
	/// would also be filled.
	/// </summary>
	void FillArray(int startX, int startY) {
		if (grid[startY, startX] == FILLED || grid[startY, startX] == BOUNDARY)
			return;

		grid[startY, startX] = FILLED;
		// The row is flipped, so row 0 is stored as rows-1.
		filledPointsGrid.Add (new Vector2 (startX, rows-1-startY));
		filledPoints.Add (getGuiVector (startX, startY));
		
		// Go left 
		if (startX-1>=0 && grid[startY, startX-1] != FILLED && grid[startY, startX-1] != BOUNDARY)
		    FillArray (startX-1, startY);
		// Go right
		if (startX+1<cols && grid[startY, startX+1] != FILLED && grid[startY, startX+1] != BOUNDARY)
			FillArray (startX+1, startY);
		// Go up
		if (startY-1>=0 && grid[startY-1, startX] != FILLED && grid[startY-1, startX] != BOUNDARY)
			FillArray (startX, startY-1);
		// Go down
		if (startY+1<rows && grid[startY+1, startX] != FILLED && grid[startY+1, startX] != BOUNDARY)
			FillArray (startX, startY+1);
	}

	void DrawRect(int startX, int startY, int lengthX, int lengthY) {
		DrawHorizentalLine (startX, startY, lengthX);
		DrawHorizentalLine (startX, startY+lengthY, lengthX);
		DrawVerticalLine (startX, startY, lengthY);
		DrawVerticalLine (startX+lengthX, startY, lengthY);
	}

	/// <summary>
	/// Returns the region's cell count, plus rows*cols if it holds the enemy. A 3-cell region
	/// returns 3; with the enemy inside on a 10x10 grid it returns 103.
	/// </summary>
	int CalcRegionArea(int startX, int startY) {
		if (grid[startY, startX] == FILLED || grid[startY, startX] == BOUNDARY 
			|| grid[startY, startX] == VISITED)
			return 0;

		// Marking the cell before recursing stops neighbours from walking back into it.
		grid[startY, startX] = VISITED;
		int count = 0;

		if (enemyPosition.x == startX && enemyPosition.y == startY) {
			count = rows * cols;
		}
		
		// Go left 
		if (startX-1>=0 && grid[startY, startX-1] != FILLED 
			&& grid[startY, startX-1] != BOUNDARY && grid[startY, startX-1] != VISITED) {
		    count += CalcRegionArea (startX-1, startY);
		}
		// Go right
		if (startX+1<cols && grid[startY, startX+1] != FILLED 
			&& grid[startY, startX+1] != BOUNDARY && grid[startY, startX+1] != VISITED) {
			count += CalcRegionArea (startX+1, startY);
		}
		// Go up
		if (startY-1>=0 && grid[startY-1, startX] != FILLED 
			&& grid[startY-1, startX] != BOUNDARY && grid[startY-1, startX] != VISITED) {
			count += CalcRegionArea (startX, startY-1);
		}
		// Go down
		if (startY+1<rows && grid[startY+1, startX] != FILLED 
			&& grid[startY+1, startX] != BOUNDARY && grid[startY+1, startX] != VISITED) {
			count += CalcRegionArea (startX, startY +1);
		}
		return count+1;
	}

	ArrayList FindMinimumRegion() {

		// X, Y and Z are stored in single vector.
		ArrayList regions = new ArrayList ();
		int count = 0;
		for (int i=1; i<rows-1; i++)
			for (int j=1; j<cols-1; j++) {
				// CalcRegionArea marks the whole region VISITED, so each region is recorded once,
				// at its first cell in row-major order, as (column, row, area).
				if (grid[i, j] == UNFILLED) {
					count = CalcRegionArea (j, i);
					regions.Add (new Vector3 (j, i, count));
				}
			}
		// This reset is needed so that IsBorder and the next search see the open cells as UNFILLED
		// again.
		ResetVisited ();
		return regions;

	}

	void ResetVisited() {
		for (int i=1; i<rows-1; i++)
			for (int j=1; j<cols-1; j++) {
				if (grid[i, j] == VISITED)
					grid[i, j] = UNFILLED;
			}
	}

	/// <summary>
	/// Only FILLED and BOUNDARY are swapped and UNFILLED is never changed, so in-place row-major
	/// updates don't alter IsBorder for later cells. Wall cells, the outer ring included, that
	/// touch no open cell become filled and are recorded.
	/// </summary>
	void MakeBorder() {
		bool boundary = false;

		for (int i=0; i<rows; i++)
			for (int j=0; j<cols; j++) {
				boundary = IsBorder (j, i);
				if (grid[i,j] == FILLED && boundary)
					grid [i, j] = BOUNDARY;
				else if (grid[i,j] == BOUNDARY && !boundary) {
					grid[i,j] = FILLED;
					filledPoints.Add(getGuiVector(j, i));
					filledPointsGrid.Add (new Vector2 (j, rows-1-i));
				}
			}
	}

	/// <summary>
	/// All eight neighbours are checked, so touching open space only diagonally still keeps a cell
	/// as wall.
	/// </summary>
	bool IsBorder(int x, int y) {
		if (x-1>=0 && grid[y, x-1] == UNFILLED)
			return true;
		else if (x+1<cols && grid[y, x+1] == UNFILLED)
			return true;
		else if (y-1>=0 && grid[y-1, x] == UNFILLED)
			return true;
		else if (y+1<rows && grid[y+1, x] == UNFILLED)
			return true;
		else if (y-1>=0 && x-1>=0 && grid[y-1, x-1] == UNFILLED)
			return true;
		else if (y-1>=0 && x+1<cols && grid[y-1, x+1] == UNFILLED)
			return true;
		else if (y+1<rows && x-1>=0 && grid[y+1, x-1] == UNFILLED)
			return true;
		else if (y+1<rows && x+1<cols && grid[y+1, x+1] == UNFILLED)
			return true;
		return false;
	}

	public Vector3 getGuiVector(int x, int y) {
		// With bX=4, bY=5, size=1, cell (0,0) maps to (-4, 5, 3); z is always 3.
		return new Vector3 (size * x - bX,  bY - y * size, 3);
	}

	/// <summary>
	/// Returns [row, column], the inverse of getGuiVector, or null outside the grid.
	/// </summary>
	public int[] getGridPosition(float guiX, float guiY) {
		int[] pos = new int[2];
		pos[0] = (int) ((bY - guiY) / size);
		pos[1] = (int) ((guiX + bX) / size);
		if (pos[0] < 0 || pos[0] >= rows)
			return null;
		if (pos[1] < 0 || pos[1] >= cols)
			return null;

		return pos;
	}

	public ArrayList GivePointsToClear() {
		return filledPointsGrid;
	}

	/// <summary>
	/// The arguments are row, then column. It scans left, up, right, then down for a wall. The
	/// strict &gt; keeps the earlier direction on a tie, and a start cell that is already wall
	/// gives count 0 on the left. If no wall is found, the start cell is returned, converted to
	/// world coordinates.
	/// </summary>
	public Vector2 FindNearestBoundary(int posY, int posX) {
		int x = posX;
		int y = posY, count = 0, min = 9999;
		Vector2 result = new Vector2 (posX, posY);
		while (x >= 0) {
			if (grid[y, x] == MeshProcesserClass.BOUNDARY)
				break;
			x = x - 1;
			++count;
		}
		if (x != -1) {
			result.x = x;
			min = count;
		}

		count = 0;
		x = posX;
		while (y >= 0) {
			if (grid[y, x] == MeshProcesserClass.BOUNDARY)
				break;
			y = y - 1;
			++count;
		}
		if (min > count && y != -1) {
			result.x = x;
			result.y = y;
			min = count;
		}

		count = 0;
		y = posY;
		// x still holds posX from the reset before the upward scan, and y is reset just above.
		while (x < cols) {
			if (grid[y, x] == MeshProcesserClass.BOUNDARY)
				break;
			x = x + 1;
			++count;
		}
		if (min > count && x != cols) {
			result.x = x;
			result.y = y;
			min = count;
		}

		count = 0;
		x = posX;
		while (y < rows) {
			if (grid[y, x] == MeshProcesserClass.BOUNDARY)
				break;
			y = y + 1;
			++count;
		}
		if (min > count && y != rows) {
			result.x = x;
			result.y = y;
		}

		result.x = result.x * size - bX;
		result.y = bY - result.y * size;
		return result;
	}

}
