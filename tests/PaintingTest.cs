/*
 * Tests wiping and painting on a RenderTexturePainter through the tools' drag events, and tests
 * PaintCompleteChecker's coverage directly. Zigzag makes a nine-point path that sweeps the canvas.
 * Tools dragged along it must reach the checker's finish mark, and pixel reads on the render
 * texture show what each stroke changed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PaintingTest
{
	// Rows a quarter apart, back and forth over the 2 x 2 canvas standing at (1, 0).
	static Vector3[] Zigzag()
	{
		var points = new List<Vector3>();
		// There are nine rows from y = -1 to 1 in steps of 0.25, and x alternates between the
		// edges, so row 3 lies at (2, -0.25).
		for (int row = 0; row <= 8; row++)
			points.Add(new Vector3(row % 2 == 0 ? 0 : 2, -1 + row * 0.25f, 0));
		return points.ToArray();
	}

	// Wiping the canvas row by row finishes the tool at 97 %: its finish event, finished, sent back.
	[Fact]
	public void WipeToolFinishesWhenCanvasIsCovered()
	{
		Play.Begin();
		Play.Obj("Canvas");
		Play.Add<Indicators>("Indicators");
		var painter = Play.Add<RenderTexturePainter>("face", null, 1, 0);
		painter.isErase = true;
		painter.sourceTexture = Resources.Load<Texture2D>("DUG1002/border_");
		painter.ShowScribbleComplete();
		var checker = painter.gameObject.AddComponent<PaintCompleteChecker>();
		var tool = Play.Add<ScribleCheckCleanTool>("sponge", null, -3, -2);
		tool.gameObject.AddComponent<UGUIDrag>();
		tool.painterCanvas = new[] { painter };
		tool._checkers = checker;
		bool finished = false;
		tool.onAllFinishEvent.AddListener(() => finished = true);
		Play.Run(0.1f);

		// One short stroke across the middle is too little coverage to finish.
		Play.Drag(tool, new Vector3(1, 0, 0), new Vector3(2, 0, 0));
		Assert.False(finished);
		Assert.False(tool.toolFinished);

		// In erase mode, this pixel is still opaque before the canvas is wiped.
		Assert.Equal(1, painter.renderTexture.GetPixel(64, 100).a);

		Play.Drag(tool, Zigzag());
		Assert.True(checker.Progress >= 0.97f);
		Assert.Equal(0, painter.renderTexture.GetPixel(64, 100).a);
		Assert.True(finished);
		Assert.True(tool.toolFinished);
		// After release, the tool goes back to its start at (-3, -2).
		Assert.Equal(new Vector3(-3, -2, 0), tool.transform.position);
	}

	[Fact]
	public void OneStrokeOverHalfTheCanvasIsHalfDone()
	{
		Play.Begin();
		var checker = Play.Add<PaintCompleteChecker>("canvas");
		// Three points at x = -0.5 with radius 0.5 mark the left half of the canvas from top to
		// bottom, so coverage comes out near half.
		checker.brushRadius = 0.5f;
		foreach (float y in new[] { -1f, 0f, 1f })
			checker.Drawing(Camera.main.WorldToScreenPoint(new Vector3(-0.5f, y, 0)));
		checker.EndDraw();
		Assert.InRange(checker.Progress, 0.45f, 0.55f);
		checker.Reset();
		Assert.Equal(0, checker.Progress);
	}

	// The paint tool finishes once its checker reaches 97 %; the line pen draws its colour, and its
	// colourful line changes colour along the way.
	[Fact]
	public void PaintToolFinishesAndLinePenDrawsItsColour()
	{
		Play.Begin();
		Play.Obj("Canvas");
		Play.Add<Indicators>("Indicators");
		var painter = Play.Add<RenderTexturePainter>("card", null, 1, 0);
		var brush = Play.Add<PaintOnCheckTool>("brush", null, -3, -2);
		brush.gameObject.AddComponent<UGUIDrag>();
		brush.painterCanvas = painter;
		brush._checkers = painter.gameObject.AddComponent<PaintCompleteChecker>();
		bool painted = false;
		brush.onPaintFinishEvt.AddListener(() => painted = true);
		var pen = Play.Add<LinePaintTool>("pen", null, -3, 2);
		pen.gameObject.AddComponent<UGUIDrag>();
		pen.painterCanvas = painter;
		pen.PenColor = new Color(1, 0, 0, 1);
		Play.Run(0.1f);

		Play.Drag(brush, Zigzag());
		Assert.True(painted);
		Assert.True(brush.toolFinished);

		Play.Drag(pen, new Vector3(0.2f, 0, 0), new Vector3(1.8f, 0, 0));
		// This pixel lies on the path of the stroke through y = 0.
		Assert.Equal(new Color(1, 0, 0, 1), painter.renderTexture.GetPixel(64, 64));

		pen.isColorful = true;
		Play.Drag(pen, new Vector3(0.2f, 0.5f, 0), new Vector3(1.8f, 0.5f, 0));
		// Two pixels along the y = 0.5 stroke differ only if the colour changes as the pen moves.
		Assert.NotEqual(painter.renderTexture.GetPixel(20, 96), painter.renderTexture.GetPixel(100, 96));
	}
}
