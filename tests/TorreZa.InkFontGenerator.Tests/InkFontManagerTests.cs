/*
 * Checks that an InkFontManager saves and loads a set of InkSymbol values and renders text into an
 * Ink. Each test builds its font from Symbols through a temporary file, then renders it and
 * compares the strokes' point counts, bounding boxes and colors with fixed numbers. The render
 * tests expect cells 400 wide and 500 high, stepped 450 apart from the start cursor.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Microsoft.Ink;
using Xunit;

namespace TorreZa.InkFontGenerator.Tests
{
	public class InkFontManagerTests
	{
		/// a diagonal stroke whose number of points tells the symbol apart
		private static InkSymbol Diagonal(string symbol, int count)
		{
			// Points run from (0,0) in steps of (10,20), so "2" with 7 points ends at (60,120).
			return new InkSymbol(symbol, new[] { Enumerable.Range(0, count).Select(i => new Point(i * 10, i * 20)).ToArray() });
		}

		private static readonly InkSymbol[] Symbols =
		{
			Diagonal("2", 7), Diagonal("E", 3), Diagonal("N", 4), Diagonal("a", 5), Diagonal("?", 6),
			new InkSymbol(".", new[] { new[] { new Point(0, 0), new Point(20, 20) } }),
			new InkSymbol("1", new[] { new[] { new Point(0, 0), new Point(0, 1000) } }),
			new InkSymbol("-", new[] { new[] { new Point(0, 0), new Point(1000, 0) } }),
		};

		private static InkFontManager LoadFont()
		{
			string path = Path.GetTempFileName();
			InkFontManager.Save(Symbols, path);
			return InkFontManager.Load(path);
		}

		/// <summary>
		/// The ink is new, so the returned array holds only the strokes this render added.
		/// </summary>
		private static Stroke[] Render(string text, Point cursor, out Point end)
		{
			Ink ink = new Ink();
			end = LoadFont().Render(ink, text, cursor);
			return ink.Strokes.ToArray();
		}

		private static Rectangle Box(Stroke stroke)
		{
			Point[] points = stroke.GetPoints();
			// FromLTRB makes the width right minus left, so a vertical line gets width 0.
			return Rectangle.FromLTRB(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
		}

		[Fact]
		public void SaveThenLoadGivesBackTheSymbols()
		{
			string path = Path.GetTempFileName();
			LoadFont().Save(path);
			InkFontManager font = InkFontManager.Load(path);

			foreach (InkSymbol symbol in Symbols)
			{
				Assert.Equal(symbol.Symbol, font.GetInkSymbol(symbol.Symbol).Symbol);
				Assert.Equal(symbol.Points, font.GetInkSymbol(symbol.Symbol).Points);
			}
		}

		[Fact]
		public void LoadRefusesAFileOfAnotherType()
		{
			string path = Path.GetTempFileName();
			using (Stream stream = File.Create(path))
			{
				// A serializable object that is not a font, to check that Load rejects it.
				new BinaryFormatter().Serialize(stream, new ArrayList { "2" });
			}

			Assert.Throws<SerializationException>(() => InkFontManager.Load(path));
		}

		[Fact]
		public void RenderPutsEachCharacterInItsCellInBlue()
		{
			Stroke[] strokes = Render("2e2", new Point(10, 20), out Point end);

			Assert.Equal(new[] { 7, 3, 7 }, strokes.Select(s => s.GetPoints().Length)); /// e renders as E
			for (int i = 0; i < strokes.Length; i++)
			{
				// Cells start at x 10, 460 and 910, each at y 20.
				Assert.Equal(new Rectangle(10 + i * 450, 20, 400, 500), Box(strokes[i]));
				Assert.Equal(Color.Blue, strokes[i].DrawingAttributes.Color);
			}
			// That is (1760, 570), with 50 added below the cell.
			Assert.Equal(new Point(10 + 3 * 450 + 400, 20 + 500 + 50), end);
		}

		[Theory]
		[InlineData("undefined", new[] { 4, 5, 4 })] /// N a N
		[InlineData("2x2", new[] { 6 })] /// any other character: one ?
		[InlineData("+", new[] { 6 })] /// no symbol: ?
		public void RenderReplacesCharacters(string text, int[] pointCounts)
		{
			// Point counts name the symbols, as set up in Diagonal.
			Assert.Equal(pointCounts, Render(text, Point.Empty, out _).Select(s => s.GetPoints().Length));
		}

		[Fact]
		public void RenderPlacesDotOneMinusAndA()
		{
			Stroke[] strokes = Render(".1-", Point.Empty, out _);

			Assert.Equal(new Rectangle(190, 365, 20, 20), Box(strokes[0])); /// size kept, low in the cell
			Assert.Equal(new Rectangle(650, 0, 0, 500), Box(strokes[1])); /// height cut to the cell
			Assert.Equal(new Rectangle(900, 250, 400, 0), Box(strokes[2])); /// width cut to the cell
			// The a of NaN is the second stroke, in the cell starting at x 450.
			Assert.Equal(new Rectangle(500, 125, 300, 375), Box(Render("NaN", Point.Empty, out _)[1]));
		}
	}
}
