using System;
using System.IO;
using System.Collections;

using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

using Microsoft.Ink;

namespace TorreZa.InkFontGenerator
{
	[Serializable]
	public class InkSymbol
	{
		private string _symbol;
		private Point[][] _points;

		public InkSymbol(string symbol, Point[][] points)
		{
			_symbol = symbol;
			_points = points;
		}

		public string Symbol
		{
			get
			{
				return _symbol;
			}
		}

		public Point[][] Points
		{
			get
			{
				return _points;
			}
		}
	}

	/// NOTE: each symbol is drawn in a kWidth x kHeight rectangle;
	/// the row height is kHeight + kGap;
	/// the columns width is kWidth + kGap; after a symbol is drawn, the next
	/// symbol within the row starts with kGap pixels to the right of the current scewer end
	[Serializable]
	public class InkFontManager
	{
		private const int kGap = 50;

		private const int kWidth = 400;
		private const int kHeight = 500;

		private InkSymbol[] _inkSymbols;
		[NonSerialized]
		private Hashtable _table; /// look up Ink by symbol

		private InkFontManager(InkSymbol[] inkSymbols)
		{
			_inkSymbols = inkSymbols;
			InitializeTable();
		}

		private void InitializeTable()
		{
			_table = new Hashtable();

			foreach (InkSymbol symbol in _inkSymbols)
			{
				// Hashtable.Add throws ArgumentException on a duplicate symbol, so each symbol may
				// appear only once.
				_table.Add(symbol.Symbol, symbol);
			}
		}

		public Point Render(Ink ink, string text, Point cursor) /// returns end cursor
		{
			if (text == "undefined")
			{
				text = "NaN";
			}

			char[] characters = text.ToCharArray();

			/// change e into E and other characters into ? if not NaN (special case for Real tab that displays NaN, not a number)
			if (text != "NaN")
			{
				for (int i = 0; i < characters.Length; i++)
				{
					char character = characters[i];

					if (character == 'e')
					{
						characters[i] = 'E'; /// change e into E for scientific notation
					}
					else if (!char.IsDigit(character) && character != '.' && character != '+' && character != '-' && character != 'E')
					{
						// One invalid character replaces the whole text with a single '?'.
						characters = new char[] {'?'};

						break; /// done; ? will render
					}
				}
			}

			Rectangle cursorRectangle = new Rectangle(cursor, new Size(kWidth, kHeight));

			foreach (char character in characters)
			{
				string symbol = new string(character, 1);

				InkSymbol inkSymbol = (InkSymbol) _table[symbol];

				if (inkSymbol == null)
				{
					// The font must contain "?", otherwise inkSymbol stays null and reading Points
					// throws.
					inkSymbol = (InkSymbol) _table["?"];
				}

				Strokes strokes = ink.CreateStrokes();

				foreach (Point[] points in inkSymbol.Points)
				{
					Stroke stroke = ink.CreateStroke(points);

					stroke.DrawingAttributes.Color = Color.Blue;

					strokes.Add(stroke);
				}

				/// 1,.,- have special rendering for scaling; a is rendered within a height
				if (character == '.')
				{
					/// keep size, place in the lower part of the cell
					Rectangle rectangle = strokes.GetBoundingBox();
					int x = cursorRectangle.Left + cursorRectangle.Width / 2 - rectangle.Width / 2;
					// Centered on the 3/4 height line: cell (0,0,400,500) and a 40x40 box give
					// x=180, y=355.
					int y = cursorRectangle.Top + 3 * cursorRectangle.Height / 4 - rectangle.Height / 2;
					
					strokes.ScaleToRectangle(new Rectangle(x, y, rectangle.Width, rectangle.Height));
				}
				else if (character == '1')
				{
					Rectangle rectangle = strokes.GetBoundingBox();
					// Only the height is clamped, so the glyph keeps its drawn width.
					if (rectangle.Height > cursorRectangle.Height)
					{
						rectangle.Height = cursorRectangle.Height;
					}
					int x = cursorRectangle.Left + cursorRectangle.Width / 2 - rectangle.Width / 2;
					int y = cursorRectangle.Top + cursorRectangle.Height / 2 - rectangle.Height / 2;
					
					strokes.ScaleToRectangle(new Rectangle(x, y, rectangle.Width, rectangle.Height));
				}
				else if (character == '-')
				{
					Rectangle rectangle = strokes.GetBoundingBox();
					// Only the width is clamped, so the glyph keeps its drawn thickness.
					if (rectangle.Width > cursorRectangle.Width)
					{
						rectangle.Width = cursorRectangle.Width;
					}
					int x = cursorRectangle.Left + cursorRectangle.Width / 2 - rectangle.Width / 2;
					int y = cursorRectangle.Top + cursorRectangle.Height / 2 - rectangle.Height / 2;
					
					strokes.ScaleToRectangle(new Rectangle(x, y, rectangle.Width, rectangle.Height));
				}
				else if (character == 'a')
				{
					// The cell (0,0,400,500) gives the box (50,125,300,375), the lower three
					// quarters, centered horizontally.
					strokes.ScaleToRectangle(new Rectangle(cursorRectangle.Left + cursorRectangle.Width / 8, cursorRectangle.Top + cursorRectangle.Height / 4, cursorRectangle.Width * 3 / 4, cursorRectangle.Height * 3 / 4));
				}
				else
				{
					strokes.ScaleToRectangle(cursorRectangle);
				}

				// With a cursor at x=0 the next cell starts at 450.
				cursorRectangle.Location = new Point(cursorRectangle.Right + kGap, cursorRectangle.Top); /// advance right by one cell plus gap
			}

			// The rectangle has already moved one cell past the last glyph: "12" from (0,0)
			// returns (1300,550), and empty text returns (cursor.X+400, cursor.Y+550).
			return new Point(cursorRectangle.Right, cursorRectangle.Bottom + kGap); /// cursor
		}

		public void Save(string filePath)
		{
			Save(_inkSymbols, filePath);
		}

		public static void Save(InkSymbol[] inkSymbols, string filePath)
		{
			using (Stream stream = new FileStream(filePath, FileMode.OpenOrCreate))
			{
				InkFontManager inkFontManager = new InkFontManager(inkSymbols);
			
				BinaryFormatter binaryFormatter = new BinaryFormatter();

				binaryFormatter.Serialize(stream, inkFontManager);

				stream.Close();
			}
		}

		public static InkFontManager Load(string filePath)
		{
			InkFontManager inkFontManager = null;

			using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				binaryFormatter.Binder = new InkFontBinder();

				inkFontManager = (InkFontManager) binaryFormatter.Deserialize(stream);

				stream.Close();
			}

			// _table is NonSerialized, so it is null after Deserialize and must be rebuilt here
			// before Render or GetInkSymbol can find anything.
			inkFontManager.InitializeTable();

			return inkFontManager;
		}

		public InkSymbol GetInkSymbol(string symbol)
		{
			if (_table != null)
			{
				return (InkSymbol) _table[symbol];
			}
			else
			{
				return null;
			}
		}

		/// only lets the types of an ink font file be deserialized
		private sealed class InkFontBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);

				Type elementType = type;
				// Unwrap arrays so InkSymbol[] and Point[][] are checked against their element
				// types.
				while (elementType != null && elementType.IsArray)
				{
					elementType = elementType.GetElementType();
				}

				// A type name that Type.GetType cannot resolve leaves elementType null, which
				// fails this check and throws.
				if (elementType != typeof(InkFontManager) && elementType != typeof(InkSymbol) && elementType != typeof(Point) && elementType != typeof(string))
				{
					throw new SerializationException("Unexpected type in ink font file: " + typeName);
				}

				return type;
			}
		}
	}
}
