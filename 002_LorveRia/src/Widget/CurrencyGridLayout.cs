using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LorveRia.Widget
{
	/// <summary>
	/// Result of <see cref="CurrencyGridLayout.Plan"/>: the grid shape and the
	/// DPI-independent measures (WPF units) computed for one target area.
	/// </summary>
	public sealed class CurrencyGridPlan
	{
		public int Rows { get; set; }
		public int Columns { get; set; }
		public double CellWidth { get; set; }
		public double CellHeight { get; set; }
		public double InnerHeight { get; set; }
		public double FlagWidth { get; set; }
		public double Gap { get; set; }
		public double TextWidth { get; set; }
		public double EstimatedRateHeight { get; set; }

		/// <summary>cell count per line, one entry per line</summary>
		public int[] LineSizes { get; set; }

		/// <summary>
		/// how cells scan the lines: false when the horizontal ordering is requested
		/// </summary>
		public bool IsColumnMajor { get; set; }
	}

	/// <summary>
	/// Fitting strategy for the currency widget: how cells arrange (grid shape)
	/// and how big each flag + rate gets, chosen from the target area.
	/// Every flag fits the 138x95 box, aspect = width / height.
	/// </summary>
	public static class CurrencyGridLayout
	{
		// Bounding box of the flag images
		private const double FlagBoxMaxWidth = 138;
		/// <summary>
		/// FlagBoxAspect is FlagBoxMaxWidth / FlagBoxMaxHeight (138 / 95); keep the three values
		/// consistent.
		/// </summary>
		private const double FlagBoxMaxHeight = 95;
		private const double FlagBoxAspect = 1.4526315789473685;

		// Share of the line height used by the flag/rate group, the rest is
		// breathing room between cells.
		private const double VerticalFill = 0.88;

		// Horizontal inset, proportional to the cell height
		private const double HorizontalPaddingRatio = 0.06;

		// Width kept free between flag and rate, proportional to the usable height
		private const double GapRatio = 0.10;

		// Maximum share of the cell width taken by the flag
		private const double FlagMaxShareOfWidth = 0.40;

		// Rate share of the usable height; the rate is also bounded by the width
		// left beside the flag.
		private const double RateShareOfHeight = 2.0 / 3.0;
		/// <summary>
		/// A line of text is taken as 1.2 em tall when converting glyph widths into an aspect
		/// ratio.
		/// </summary>
		private const double LineHeightEm = 1.2;

		// Candidates within 8 % of the best fill are equivalent; ties are settled
		// by IsBetter.
		private const double TieTolerance = 0.92;

		/// <summary>
		/// Estimate of the longest text width / line height across all texts, so a
		/// wide rate ("1 788.25") is not sized as if it were "0.79".
		/// Glyph widths are rough per-character estimates (digits moderately wide,
		/// "." narrow, other characters widest).
		/// </summary>
		public static double EstimateTextAspect(IEnumerable<string> texts)
		{
			const double digit = 0.56;
			const double punctuation = 0.28;
			const double minus = 0.33;
			const double separator = 0.6;

			double maxWidth = 0;
			if (texts != null)
			{
				foreach (string text in texts)
				{
					if (string.IsNullOrEmpty(text))
					{
						continue;
					}
					double width = 0;
					foreach (char c in text)
					{
						if (c >= '0' && c <= '9')
						{
							width += digit;
						}
						else if (c == '.' || c == ',')
						{
							width += punctuation;
						}
						else if (c == '-')
						{
							width += minus;
						}
						else
						{
							width += separator;
						}
					}
					if (width > maxWidth)
					{
						maxWidth = width;
					}
				}
			}
			// Floored at 1, e.g. "0.79" gives 0.56+0.28+0.56+0.56 = 1.96 em, divided by 1.2 gives
			// about 1.63.
			return Math.Max(1.0, maxWidth / LineHeightEm);
		}

		/// <summary>
		/// Reads an inline CSS width/height directly as a container size, so the
		/// layout can run before any WPF measure pass. false when either is absent.
		/// </summary>
		public static bool TryReadStyleSize(string style, out double width, out double height)
		{
			width = height = 0;
			// Both properties must be present and at least 1. On failure the out values may hold
			// partial results and should be ignored.
			return TryReadStylePx(style, "width", out width) && TryReadStylePx(style, "height", out height)
				&& width >= 1 && height >= 1;
		}

		private static bool TryReadStylePx(string style, string property, out double value)
		{
			value = 0;
			if (string.IsNullOrEmpty(style))
			{
				return false;
			}
			// Accepts only bare numbers or px values as whole declarations, so "max-width" and
			// percentages do not match.
			Match match = Regex.Match(style,
				@"(?:^|;)\s*" + property + @"\s*:\s*([0-9]+(?:\.[0-9]+)?)\s*(?:px)?\s*(?:;|$)",
				RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
			return match.Success && double.TryParse(match.Groups[1].Value, NumberStyles.Float,
				CultureInfo.InvariantCulture, out value);
		}

		/// <summary>
		/// Decide grid shape and item sizes for a target area of the given usable size.
		/// </summary>
		/// <param name="textAspect">longest text width / line height, from <see cref="EstimateTextAspect"/></param>
		/// <param name="horizontal">
		/// ordering preference: true favours lines growing along the horizontal,
		/// false along the vertical. The shape is chosen to fill the area first;
		/// the preference only breaks near-ties (see IsBetter).
		/// </param>
		public static CurrencyGridPlan Plan(double width, double height, int count, double textAspect, bool horizontal)
		{
			// Inputs are clamped so the divisions below never see zero or NaN.
			if (count < 1)
			{
				count = 1;
			}
			if (double.IsNaN(width) || width < 1)
			{
				width = 1;
			}
			if (double.IsNaN(height) || height < 1)
			{
				height = 1;
			}
			if (double.IsNaN(textAspect) || textAspect < 1)
			{
				textAspect = 1;
			}

			// Every achievable shape (rows, computed columns) is a candidate
			var candidates = new List<Candidate>();
			double best = 0;
			for (int rows = 1; rows <= count; rows++)
			{
				// Columns = ceil(count/rows). A rows value is skipped when the same column count
				// fits in fewer rows; e.g. count 5 and rows 4 gives 2 columns, which needs only 3
				// rows.
				int columns = (count + rows - 1) / rows;
				int realRows = (count + columns - 1) / columns;
				if (realRows != rows)
				{
					continue;
				}
				double cellW = Math.Max(1, Math.Floor(width / columns));
				double cellH = Math.Max(1, Math.Floor(height / rows));
				Evaluate(cellW, cellH, textAspect, out _, out _, out _, out _, out double score);
				candidates.Add(new Candidate(rows, columns, score, rows * columns - count));
				if (score > best)
				{
					best = score;
				}
			}

			// Anything within TieTolerance of the best fill is equivalent: IsBetter
			// picks among those.
			double threshold = best * TieTolerance;
			// When every score is 0, the threshold is 0 and the IsBetter tie-break alone decides
			// the shape.
			Candidate chosen = candidates[0];
			foreach (Candidate candidate in candidates)
			{
				if (candidate.Score < threshold)
				{
					continue;
				}
				// Replaces the initial pick when it fell below the threshold, so the chosen shape
				// always passes it.
				if (chosen.Score < threshold || IsBetter(candidate, chosen, horizontal))
				{
					chosen = candidate;
				}
			}

			int rowsResult = chosen.Rows;
			int columnsResult = chosen.Columns;
			double cellWidth = Math.Max(1, Math.Floor(width / columnsResult));
			double cellHeight = Math.Max(1, Math.Floor(height / rowsResult));
			Evaluate(cellWidth, cellHeight, textAspect, out double flagWidth, out double gap,
				out double textWidth, out double innerHeight, out double rateHeight);

			// Lines follow the ordering: with horizontal ordering a line is a row, otherwise a
			// column.
			int lines = horizontal ? rowsResult : columnsResult;
			return new CurrencyGridPlan
			{
				Rows = rowsResult,
				Columns = columnsResult,
				CellWidth = cellWidth,
				CellHeight = cellHeight,
				InnerHeight = innerHeight,
				FlagWidth = flagWidth,
				Gap = gap,
				TextWidth = textWidth,
				EstimatedRateHeight = rateHeight,
				LineSizes = Distribute(count, lines),
				IsColumnMajor = !horizontal
			};
		}

		// Tie-break between two (nearly) equivalent arrangements: empty cells, then
		// the stated preference, then the fill.
		private static bool IsBetter(Candidate a, Candidate b, bool horizontal)
		{
			// Fewest empty cells first
			if (a.EmptyCells != b.EmptyCells)
			{
				// For example, 7 items as 2x4 leave 1 empty cell, which beats 3x3 with 2 empty
				// cells.
				return a.EmptyCells < b.EmptyCells;
			}

			// Then fewest lines in the preferred direction
			int aOrder = horizontal ? a.Rows : a.Columns;
			int bOrder = horizontal ? b.Rows : b.Columns;
			if (aOrder != bOrder)
			{
				return aOrder < bOrder;
			}

			// Then the best fill
			return a.Score > b.Score;
		}

		private readonly struct Candidate
		{
			public Candidate(int rows, int columns, double score, int emptyCells)
			{
				Rows = rows;
				Columns = columns;
				Score = score;
				EmptyCells = emptyCells;
			}

			public int Rows { get; }
			public int Columns { get; }
			public double Score { get; }

			/// <summary>
			/// Cells left without an item for this shape.
			/// </summary>
			public int EmptyCells { get; }
		}

		// Spread the items over the lines, earlier lines taking the extra items first
		private static int[] Distribute(int count, int lines)
		{
			// For example, count 7 over 3 lines gives [3,2,2]. lines is never 0 here because rows
			// and columns are at least 1.
			int[] distribution = new int[lines];
			int baseCount = count / lines;
			int remainder = count % lines;
			for (int i = 0; i < lines; i++)
			{
				distribution[i] = baseCount + (i < remainder ? 1 : 0);
			}
			return distribution;
		}

		// Sizes the flag/rate group for one (cellW x cellH) candidate: usable height
		// = cell * 0.88, flag within the 138x95 box and at most 40 % of the cell width,
		// padding and gap proportional. textW is the width left for the rate and rateH
		// the rate height, bounded by the usable height and by textW; it is also the
		// fill score of the candidate.
		private static void Evaluate(double cellW, double cellH, double textAspect,
			out double flagW, out double gap, out double textW, out double innerH, out double rateH)
		{
			innerH = cellH * VerticalFill;
			double padX = cellH * HorizontalPaddingRatio;
			gap = innerH * GapRatio;
			// For example, a 300x100 cell: innerH 88, flag height min(88, 95, 300*0.4/1.4526 ≈
			// 82.6) = 82.6, so flagW = 120.
			double flagH = Math.Min(Math.Min(innerH, FlagBoxMaxHeight), cellW * FlagMaxShareOfWidth / FlagBoxAspect);
			flagW = flagH * FlagBoxAspect;
			textW = Math.Max(0, cellW - 2 * padX - flagW - gap);
			// For the same cell: padX 6, gap 8.8, textW = 300-12-120-8.8 = 159.2; rateH =
			// min(58.7, 159.2/textAspect).
			rateH = Math.Min(innerH * RateShareOfHeight, textW / textAspect);
		}
	}
}
