using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Capturing a region.
public class MeshProcesserTests
{
	[Fact]
	public void FillMinimumRegionFillsTheRegionWithoutTheEnemy()
	{
		// A 5 x 7 grid (ring of boundary) split by a wall in column 2; the enemy is in the middle
		// of columns 3 to 5.
		var mesh = new MeshProcesserClass(3, 2, 1);
		for (int row = 1; row <= 3; row++)
			mesh.grid[row, 2] = MeshProcesserClass.BOUNDARY;

		var filled = mesh.FillMinimumRegion(new Vector2(4, 2));

		for (int row = 1; row <= 3; row++)
		{
			Assert.Equal(MeshProcesserClass.FILLED, mesh.grid[row, 1]);
			Assert.Equal(MeshProcesserClass.BOUNDARY, mesh.grid[row, 2]);
			for (int col = 3; col <= 5; col++)
				Assert.Equal(MeshProcesserClass.UNFILLED, mesh.grid[row, col]);
		}
		Assert.Equal(new Vector3(-2, 1, 3), (Vector3)filled[0]);
		// The ring cells that no longer touch open space are reported too.
		Assert.Equal(10, filled.Count);
		Assert.Equal(filled.Count, mesh.GivePointsToClear().Count);

		// The enemy in a one-cell gap of the wall: both sides are its region and stay open.
		mesh = new MeshProcesserClass(3, 2, 1);
		mesh.grid[1, 3] = mesh.grid[3, 3] = MeshProcesserClass.BOUNDARY;
		Assert.Empty(mesh.FillMinimumRegion(new Vector2(3, 2)));
		Assert.Equal(MeshProcesserClass.UNFILLED, mesh.grid[2, 5]);
	}

	[Fact]
	public void GetGridPositionMapsInsideTheGridAndNullOutside()
	{
		var mesh = new MeshProcesserClass(2, 2, 1);
		Assert.Equal(new[] { 0, 0 }, mesh.getGridPosition(-2, 2));
		Assert.Equal(new[] { 3, 1 }, mesh.getGridPosition(-1, -1));
		Assert.Null(mesh.getGridPosition(5, 0));
		Assert.Null(mesh.getGridPosition(0, 4));
	}
}
