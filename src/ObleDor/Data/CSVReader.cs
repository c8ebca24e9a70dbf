using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using ObleDor.Debug;

namespace ObleDor.Data
{
	/// <summary>
	/// Reads comma separated text into a two dimensional string representation.
    /// Features are added such as trimming quotations from data that is encapsulated in two, etc.
	/// </summary>
	public static class CSVReader
	{
		// splits a CSV row 
		private const string SPLIT_EXPRESSION = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";

		// define the delimiters to split lines by
		private const string LINE_SPLIT_EXPRESSION = @"\r\n|\n\r|\n|\r";

        // quotation mark
		private const string QUOTE = @"""";

		/// <summary>
        /// Parses a string into a two dimensional string representation.
		/// </summary>
		/// <param name="text">The text to read from.</param>
		/// <param name="output">The outputted data, represented as a two dimensional string array.</param>
		public static bool Read(string text, out string[,] output)
		{
			// Null and empty text both fail and leave output null.
			if (string.IsNullOrEmpty(text))
			{
				Debugger.LogError("No text");
				output = null;
				return false;
			}

			// Windows, old Mac and Unix line endings all split to one row boundary each.
			string[] lines = Regex.Split(text, LINE_SPLIT_EXPRESSION);

			// Regex.Split always returns at least one element, so this branch cannot be taken for
			// non-empty text.
			if (lines.Length == 0)
			{
                Debugger.LogError("No lines");
                output = null;
				return false;
			}

			int width = 0;
			int height = 0;
			for (int i = 0; i < lines.Length; i++)
			{
				// Lines consisting only of commas are skipped in both passes, so counts and
				// filling stay aligned.
				if (string.IsNullOrEmpty(lines[i].Replace(",", string.Empty)))
				{
					continue;
				}

				// Count children
				height++;

				// The split pattern only matches commas followed by an even number of quotes, so
				// commas inside quoted fields stay in the cell.
				string[] rowData = Regex.Split(lines[i], SPLIT_EXPRESSION);
				width = Mathf.Max(rowData.Length, width);
			}

			if (width == 0)
			{
				Debugger.LogError("No width");
				output = null;
				return false;
			}

			// The array is one column wider than the widest row; shorter rows and that extra
			// column stay null.
			output = new string[width + 1, height];

			int row = 0;
			for (int y = 0; y < lines.Length; y++)
			{
				if (string.IsNullOrEmpty(lines[y].Replace(",", string.Empty)))
				{
					continue;
				}

				string[] cellData = Regex.Split(lines[y], SPLIT_EXPRESSION);

				// Populate output
				for (int x = 0; x < cellData.Length; x++)
				{
					string value = cellData[x];

                    // Only a single outer pair of quotes is removed; doubled quotes inside a field
                    // are kept as written.
                    if (value.StartsWith(QUOTE) && value.EndsWith(QUOTE))
                        value = value.Substring(1, value.Length - 2);

					output[x, row] = value;
				}

				row++;
			}
			return true;
		}

        /// <summary>
        /// Print the data to standard output.
        /// </summary>
        /// <param name="data">The data to print.</param>
        public static void DebugOutput(string[,] data)
        {
            StringBuilder builder = new StringBuilder();

            // GetUpperBound is the last index, so with y and x below it the last row and column
            // are not printed.
            int height = data.GetUpperBound(1);
            int width = data.GetUpperBound(0);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    builder.Append(data[x, y]);
                    builder.Append(" | ");
                }
                builder.Append("\n");
            }
            Debugger.Log(builder);
        }

        /// <summary>
        /// Search for the index of a header in a two dimensional string representation.
        /// </summary>
        /// <param name="data">The data to search in.</param>
        /// <param name="header">The string to search for.</param>
        /// <returns>The index of the header.  Returns -1 if not found.</returns>
        public static int FindHeaderIndex(string[,] data, string[] header)
        {
            // width is the last column index, which equals the real row width when the array came
            // from Read, because Read adds one spare column.
            int height = data.GetUpperBound(1);
            int width = data.GetUpperBound(0);

            // The header must list exactly that many cells, or the search fails immediately.
            if (width != header.Length)
            {
                Debugger.LogError("Incorrect columns width");
                return -1;
            }

            for (int y = 0; y < height; y++)
            {
                bool found = true;

                for (int x = 0; x < width; x++)
                {
                    // A null cell, as with a row shorter than the header, does not match.
                    if (!string.Equals(data[x, y], header[x]))
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                {
                    // Returns the first matching row index among those scanned; the last row is
                    // never scanned.
                    return y;
                }
            }

            Debugger.LogError("Could not find header");
            return -1;
        }
    }
}
