// Stand-in for the ArabicSupport asset: shapes Arabic/Persian text into presentation forms, in visual order for a left-to-right renderer
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	public class ArabicFixer
	{
		// Letter -> its isolated presentation form. A dual-joining letter's final, initial and medial
		// forms follow the isolated one (+1, +2, +3); a right-joining letter has only the final (+1).
		private static readonly Dictionary<char, char> s_isolatedForms = new Dictionary<char, char>
		{
			{ '\u0621', '\uFE80' }, { '\u0622', '\uFE81' }, { '\u0623', '\uFE83' }, { '\u0624', '\uFE85' },
			{ '\u0625', '\uFE87' }, { '\u0626', '\uFE89' }, { '\u0627', '\uFE8D' }, { '\u0628', '\uFE8F' },
			{ '\u0629', '\uFE93' }, { '\u062A', '\uFE95' }, { '\u062B', '\uFE99' }, { '\u062C', '\uFE9D' },
			{ '\u062D', '\uFEA1' }, { '\u062E', '\uFEA5' }, { '\u062F', '\uFEA9' }, { '\u0630', '\uFEAB' },
			{ '\u0631', '\uFEAD' }, { '\u0632', '\uFEAF' }, { '\u0633', '\uFEB1' }, { '\u0634', '\uFEB5' },
			{ '\u0635', '\uFEB9' }, { '\u0636', '\uFEBD' }, { '\u0637', '\uFEC1' }, { '\u0638', '\uFEC5' },
			{ '\u0639', '\uFEC9' }, { '\u063A', '\uFECD' }, { '\u0641', '\uFED1' }, { '\u0642', '\uFED5' },
			{ '\u0643', '\uFED9' }, { '\u0644', '\uFEDD' }, { '\u0645', '\uFEE1' }, { '\u0646', '\uFEE5' },
			{ '\u0647', '\uFEE9' }, { '\u0648', '\uFEED' }, { '\u0649', '\uFEEF' }, { '\u064A', '\uFEF1' },
			// Persian letters
			{ '\u067E', '\uFB56' }, { '\u0686', '\uFB7A' }, { '\u0698', '\uFB8A' }, { '\u06A9', '\uFB8E' },
			{ '\u06AF', '\uFB92' }, { '\u06CC', '\uFBFC' }
		};

		private const string RightJoining = "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649\u0698";
		private const char Hamza = '\u0621';
		private const char Tatweel = '\u0640';
		private const char Lam = '\u0644';
		// Alef forms that join a preceding lam into one ligature, and that ligature's isolated form.
		private const string LamAlefAlefs = "\u0622\u0623\u0625\u0627";
		private const string LamAlefForms = "\uFEF5\uFEF7\uFEF9\uFEFB";
		private const string Mirrored = "(){}[]<>\u00AB\u00BB";

		public static string Fix(string str)
		{
			// Vowel marks are dropped (a bitmap font can't place them); ASCII digits become Arabic-Indic.
			StringBuilder plain = new StringBuilder();
			foreach (char c in str)
			{
				if (c >= '0' && c <= '9')
					plain.Append((char)('\u0660' + (c - '0')));
				else if ((c < '\u064B' || c > '\u0652') && c != '\u0670')
					plain.Append(c);
			}
			string text = plain.ToString();

			StringBuilder shaped = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				bool joinsPrevious = i > 0 && JoinsNext(text[i - 1]);
				if (c == Lam && i + 1 < text.Length && LamAlefAlefs.IndexOf(text[i + 1]) >= 0)
				{
					shaped.Append((char)(LamAlefForms[LamAlefAlefs.IndexOf(text[i + 1])] + (joinsPrevious ? 1 : 0)));
					i++;
				}
				else if (s_isolatedForms.ContainsKey(c) && c != Hamza)
				{
					bool joinsNext = JoinsNext(c) && i + 1 < text.Length && (text[i + 1] == Tatweel || (s_isolatedForms.ContainsKey(text[i + 1]) && text[i + 1] != Hamza));
					int form = joinsPrevious ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0);
					shaped.Append((char)(s_isolatedForms[c] + form));
				}
				else
					shaped.Append(c);
			}

			// Visual order: the runs reverse, but a run of Latin letters or of digits keeps its order
			// (Latin words joined by single spaces, digits by . , :), and brackets outside runs mirror.
			List<string> runs = new List<string>();
			text = shaped.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				int end = i;
				if (IsLatin(text[i]) || IsDigit(text[i]))
				{
					while (end + 2 < text.Length && (IsLatin(text[end + 1]) || IsDigit(text[end + 1]) || JoinsRun(text[end], text[end + 1], text[end + 2])))
						end++;
					if (end + 1 < text.Length && (IsLatin(text[end + 1]) || IsDigit(text[end + 1])))
						end++;
					runs.Add(text.Substring(i, end - i + 1));
				}
				else if (Mirrored.IndexOf(text[i]) >= 0)
					runs.Add(Mirrored[Mirrored.IndexOf(text[i]) ^ 1].ToString());
				else
					runs.Add(text[i].ToString());
				i = end;
			}
			runs.Reverse();
			return string.Concat(runs);
		}

		private static bool JoinsNext(char c)
		{
			return c == Tatweel || (s_isolatedForms.ContainsKey(c) && c != Hamza && RightJoining.IndexOf(c) < 0);
		}

		private static bool IsLatin(char c)
		{
			return c < '\u0590' && char.IsLetter(c);
		}

		private static bool IsDigit(char c)
		{
			return c >= '\u0660' && c <= '\u0669';
		}

		private static bool JoinsRun(char before, char separator, char after)
		{
			if (separator == ' ')
				return IsLatin(before) && IsLatin(after);
			return (separator == '.' || separator == ',' || separator == ':') && IsDigit(before) && IsDigit(after);
		}
	}
}
