/*
 * Mutable line of coloured text segments kept in a private list. Its Add, Insert, Remove and range
 * methods each accept either ColorText or plain strings, which are wrapped as white segments.
 * Enumerating the line yields the segments in order, and ToString joins their texts and ends them
 * with a newline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace thrts3
{
	public sealed class ColorTextLine : IEnumerable<ColorText>
	{
		private readonly List<ColorText> ColorText;


		/// <summary>
		/// On null input the backing list stays null; only the other two constructors always create
		/// one.
		/// </summary>
		public ColorTextLine(IEnumerable<ColorText> colorStrings)
		{
			if (colorStrings != null)
			{
				this.ColorText = colorStrings.ToList();
			}
		}

		public ColorTextLine(ColorText colorString)
		{
			this.ColorText = new List<ColorText>();
			this.ColorText.Add(colorString);
		}

		public ColorTextLine()
		{
			this.ColorText = new List<ColorText>();
		}


		/// <summary>
		/// Uses the single-segment constructor through the string-to-ColorText conversion, giving
		/// one white segment.
		/// </summary>
		public static implicit operator ColorTextLine(string text)
		{
			return new ColorTextLine(text);
		}


		public void Add(ColorText colorText)
		{
			this.ColorText.Add(colorText);
		}
		public void Add(string text)
		{
			this.Add(new ColorText(text));
		}


		public void Insert(int index, ColorText colorText)
		{
			this.ColorText.Insert(index, colorText);
		}
		public void Insert(int index, string text)
		{
			this.Insert(index, new ColorText(text));
		}


		public void InsertRange(int index, IEnumerable<ColorText> colorTexts)
		{
			this.ColorText.InsertRange(index, colorTexts);
		}
		public void InsertRange(int index, IEnumerable<string> texts)
		{
			this.InsertRange(index, texts.Select(a => new ColorText(a)));
		}


		public void AddRange(IEnumerable<ColorText> colorTexts)
		{
			this.ColorText.AddRange(colorTexts);
		}
		public void AddRange(IEnumerable<string> texts)
		{
			this.AddRange(texts.Select(a => new ColorText(a)));
		}


		public void Remove(ColorText colorText)
		{
			this.ColorText.Remove(colorText);
		}
		public void Remove(string text)
		{
			// Removes only the first segment whose text matches exactly; null segments are passed
			// over, and when nothing matches nothing changes.
			var index = this.ColorText.FindIndex(c => c != null && c.Text == text);
			if (index >= 0) this.ColorText.RemoveAt(index);
		}

		public void Clear()
		{
			this.ColorText.Clear();
		}

		/// <summary>
		/// Returns a new list, so changes to it do not affect this line.
		/// </summary>
		public List<ColorText> ToList()
		{
			return this.ColorText.ToList();
		}

		/// <summary>
		/// Example: segments "HP " and "10" give "HP 10\n"; an empty line gives just "\n".
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder();
			this.ColorText.ForEach(txt => builder.Append(txt));
			builder.Append('\n');
			return builder.ToString();
		}

		public IEnumerator<ColorText> GetEnumerator()
		{
			return this.ColorText.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
