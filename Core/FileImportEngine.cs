/*
 * Reads a delimited text file into a DataTable whose cells are strings. The delimiter and the
 * comment prefix default to ',' and "*#" and can be changed through properties between reads. Each
 * line is trimmed of whitespace and trailing delimiters, skipped if it is empty or starts with the
 * comment prefix, then split, with each field trimmed. Columns "Col. 1", "Col. 2" and so on are
 * added as wider lines appear, so the table is as wide as its widest line.
 */
using System;
using System.Data;
using System.IO;

namespace Core
{
    public class FileImportEngine
    {
        private const char defaultDelimiter = ',';
        private const string defaultComment = "*#";
        private char delimiter;
        private string comment;

        public FileImportEngine()
        {
            delimiter = defaultDelimiter;
            comment = defaultComment;
        }
        /// <summary>
        /// Trim set for lines and fields, covering Unicode spaces and the zero-width no-break space
        /// as well as ASCII blanks.
        /// </summary>
        char[] whitespaceChars = {
            '\u0009',   // CHARACTER TABULATION
            '\u000a',   // LINE FEED (LF)
            '\u000b',   // LINE TABULATION
            '\u000c',   // FORM FEED (FF)
            '\u000d',   // CARRIAGE RETURN (CR)
            '\u0020',   // SPACE
            '\u00a0',   // NO-BREAK SPACE
            '\u2000',   // EN QUAD
            '\u2001',   // EM QUAD
            '\u2002',   // EN SPACE
            '\u2003',   // EM SPACE
            '\u2004',   // THREE-PER-EM SPACE
            '\u2005',   // FOUR-PER-EM SPACE
            '\u2006',   // SIX-PER-EM SPACE
            '\u2007',   // FIGURE SPACE
            '\u2008',   // PUNCTUATION SPACE
            '\u2009',   // THIN SPACE
            '\u200a',   // HAIR SPACE
            '\u200b',   // ZERO WIDTH SPACE
            '\u3000',   // IDEOGRAPHIC SPACE
            '\ufeff',   // ZERO WIDTH NO-BREAK SPACE
            };

        public DataTable ReadFileAsDT(string file)
        {
            // Every string starts with "", so an empty prefix would skip every line; the default
            // is restored instead.
            if (comment == "") comment = defaultComment;
            DataTable fileContent = new DataTable();
            using(FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            using(StreamReader sr = new StreamReader(fs))
            {
                string line;
                int columnCounter = 0;
                while((line = sr.ReadLine()) != null)
                {
                    line = line.Trim(whitespaceChars); 
                    // Trailing delimiters go before the split, so "1,2,3,," gives three fields,
                    // not five.
                    line = line.TrimEnd(new char[] { delimiter });
                    if (line.Length == 0 || line.StartsWith(comment, StringComparison.Ordinal)) continue;
                    string[] lineData = line.Split(new char[] { delimiter });
                    // columnCounter persists across lines: a 3-field line adds Col. 1 to 3, and a
                    // later 5-field line adds Col. 4 and 5. Shorter rows leave their extra cells
                    // at the column default.
                    while(columnCounter < lineData.Length)
                    {
                        columnCounter++;
                        fileContent.Columns.Add("Col. " + columnCounter);
                    }
                    for (int i = 0; i < lineData.Length; i++) lineData[i] = lineData[i].Trim(whitespaceChars);
                    fileContent.Rows.Add(lineData);
                }
                sr.Close();
                fs.Close();
            }
            return fileContent;
        }

        public char Delimiter
        {
            get { return delimiter; }
            set { delimiter = value; }
        }
        public char DefaultDelimiter
        {
            get { return defaultDelimiter; }
        }
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
    }
}
