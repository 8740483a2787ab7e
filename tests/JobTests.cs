using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void DirectionToIndex_CutsEightSlicesCounterclockwiseFromUp()
    {
        var directions = new[] { Vector2.up, new Vector2(-1, 0), new Vector2(0, -1), new Vector2(1, 0) };
        Assert.Equal(new[] { 0, 2, 4, 6 }, directions.Select(d => Player_Renderer.DirectionToIndex(d, 8)));
        // the edges of the first slice lie 22.5 degrees either side of up
        Assert.Equal(new[] { 0, 1, 0, 7 }, new[] { 22.4f, 22.6f, -22.4f, -22.6f }.Select(Slice));
    }

    static int Slice(float degrees) =>
        Player_Renderer.DirectionToIndex(new Vector2(-MathF.Sin(degrees * MathF.PI / 180), MathF.Cos(degrees * MathF.PI / 180)), 8);
}
