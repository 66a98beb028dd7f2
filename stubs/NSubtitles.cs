// Stand-in for the maker's NSubtitles library: a list of timed subtitles that reads and writes
// SubRip (.srt) files. Only the members that the editor calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace NSubtitles
{
    public class SubtitleTime
    {
        /// <summary>Milliseconds from the start of the video.</summary>
        public long Time;
    }

    public class Subtitle
    {
        public SubtitleTime Begin = new SubtitleTime();
        public SubtitleTime End = new SubtitleTime();
        public string Text = "";
    }

    public class CSubtitles
    {
        static readonly Regex TimeLine = new Regex(@"^(\d+):(\d\d):(\d\d)[,.](\d{1,3})\s*-->\s*(\d+):(\d\d):(\d\d)[,.](\d{1,3})");
        readonly List<Subtitle> m_List = new List<Subtitle>();

        public CSubtitles() { }

        /// <summary>
        /// Reads a SubRip file: numbered blocks of a time line and one or more text lines, parted
        /// by empty lines. The text lines of a block are joined with "\n".
        /// </summary>
        public CSubtitles(string a_Path)
        {
            string[] lines = File.ReadAllText(a_Path).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                Match m = TimeLine.Match(lines[i].Trim());
                if (!m.Success)
                    continue;
                List<string> text = new List<string>();
                while (i + 1 < lines.Length && lines[i + 1].Trim().Length > 0)
                    text.Add(lines[++i]);
                Add(ToTime(m, 1), ToTime(m, 5), string.Join("\n", text));
            }
        }

        public int Count { get { return m_List.Count; } }

        public Subtitle this[int a_Index] { get { return m_List[a_Index]; } }

        public void Add(long a_Begin, long a_End, string a_Text)
        {
            Subtitle s = new Subtitle();
            s.Begin.Time = a_Begin;
            s.End.Time = a_End;
            s.Text = a_Text;
            m_List.Add(s);
        }

        /// <summary>Writes the list as SubRip, numbered from 1, in UTF-8.</summary>
        public void ExportToSubRipFile(string a_Path)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < m_List.Count; i++)
            {
                sb.Append(i + 1).Append("\r\n");
                sb.Append(ToString(m_List[i].Begin.Time)).Append(" --> ").Append(ToString(m_List[i].End.Time)).Append("\r\n");
                sb.Append(m_List[i].Text.Replace("\r\n", "\n").Replace("\n", "\r\n")).Append("\r\n\r\n");
            }
            File.WriteAllText(a_Path, sb.ToString());
        }

        static long ToTime(Match a_Match, int a_Group)
        {
            long h = long.Parse(a_Match.Groups[a_Group].Value, CultureInfo.InvariantCulture);
            long m = long.Parse(a_Match.Groups[a_Group + 1].Value, CultureInfo.InvariantCulture);
            long s = long.Parse(a_Match.Groups[a_Group + 2].Value, CultureInfo.InvariantCulture);
            long ms = long.Parse(a_Match.Groups[a_Group + 3].Value.PadRight(3, '0'), CultureInfo.InvariantCulture);
            return ((h * 60 + m) * 60 + s) * 1000 + ms;
        }

        static string ToString(long a_Time)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00},{3:000}",
                a_Time / 3600000, a_Time / 60000 % 60, a_Time / 1000 % 60, a_Time % 1000);
        }
    }
}
