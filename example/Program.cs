using System;
using System.Drawing;
using System.IO;

using Microsoft.Ink;
using TorreZa.InkFontGenerator;

/// saves a plain font to the font file if there is none, loads it, renders each text a row below the last and prints the strokes
class Program
{
	static void Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.Error.WriteLine("usage: Example FONT-FILE TEXT...");
			return;
		}

		// The font is built only when the file is missing, so an existing font file is loaded as
		// it stands.
		if (!File.Exists(args[0]))
		{
			string symbols = "0123456789.+-ENa?";
			InkSymbol[] inkSymbols = new InkSymbol[symbols.Length];

			for (int i = 0; i < symbols.Length; i++)
			{
				// Only '1', '-' and '.' get their own shapes; every other symbol, digits included,
				// is the same closed box.
				Point[] points = symbols[i] == '1' ? new[] { new Point(0, 0), new Point(0, 100) } /// vertical line
					: symbols[i] == '-' ? new[] { new Point(0, 0), new Point(100, 0) } /// horizontal line
					: symbols[i] == '.' ? new[] { new Point(0, 0), new Point(10, 10) } /// small dot
					: new[] { new Point(0, 0), new Point(100, 0), new Point(100, 100), new Point(0, 100), new Point(0, 0) }; /// box

				inkSymbols[i] = new InkSymbol(symbols.Substring(i, 1), new[] { points });
			}

			InkFontManager.Save(inkSymbols, args[0]);
		}

		InkFontManager font = InkFontManager.Load(args[0]);
		Ink ink = new Ink();
		Point cursor = Point.Empty;

		for (int t = 1; t < args.Length; t++)
		{
			// Render adds to the shared ink.Strokes, so this count marks where this text's strokes
			// begin.
			int first = ink.Strokes.Count;
			// Each text starts at x 0, on the row the previous end cursor points to.
			cursor = font.Render(ink, args[t], new Point(0, cursor.Y));

			Console.WriteLine(args[t] + ": end cursor " + cursor);
			for (int s = first; s < ink.Strokes.Count; s++)
			{
				Console.WriteLine("  " + ink.Strokes[s].DrawingAttributes.Color.Name + " " + string.Join(" ", ink.Strokes[s].GetPoints()));
			}
		}
	}
}
