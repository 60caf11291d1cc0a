// Stand-in for Word's editor (Microsoft.Office.Interop.Word), which can't be had here: only the
// members that the add-in calls. It edits the open mail's body text; what only draws just returns.
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Interop.Outlook;

namespace Microsoft.Office.Interop.Word
{
    public enum WdDefaultTableBehavior { wdWord9TableBehavior = 1 }

    public enum WdAutoFitBehavior { wdAutoFitWindow = 2 }

    public enum WdColor { wdColorAutomatic, wdColorGray15 }

    public class Document
    {
        internal Document(MailItem mail, int selectionStart, int selectionEnd)
        {
            Mail = mail;
            Application = new Application { Selection = new Selection(this, selectionStart, selectionEnd) };
        }

        internal MailItem Mail { get; }
        public Application Application { get; }
        public Tables Tables { get; } = new Tables();

        public Range Range(int start, int end) => new Range(this, start, end);
    }

    public class Application
    {
        public Selection Selection { get; internal set; }
        public Window ActiveWindow { get; } = new Window();
    }

    public class Window
    {
        /// <summary>
        /// Does nothing in this stub; in Word it scrolls the window to show the given object.
        /// </summary>
        public void ScrollIntoView(object obj, bool start)
        {
        }
    }

    /// <summary>A span of the mail's body text, or of a table cell's own text when it has no document.</summary>
    public class Range
    {
        protected readonly Document document;
        private string text = string.Empty;

        internal Range(Document document, int start, int end)
        {
            this.document = document;
            Start = start;
            End = end;
        }

        public int Start { get; set; }
        public int End { get; set; }
        public int Bold { get; set; }
        public Shading Shading { get; } = new Shading();

        /// <summary>Setting the text replaces the span, which then covers the new text.</summary>
        public string Text
        {
            get => document == null ? text : document.Mail.Body.Substring(Start, End - Start);
            set
            {
                if (document == null)
                {
                    text = value;
                    return;
                }
                document.Mail.Body = document.Mail.Body.Remove(Start, End - Start).Insert(Start, value);
                End = Start + value.Length;
            }
        }

        public void InsertBefore(string value) => Text = value + Text;

        public void InsertAfter(string value) => Text = Text + value;

        /// <summary>Inserts the text of the OOXML's w:t runs in place of the span.</summary>
        public void InsertXML(string xml)
        {
            Text = string.Concat(XDocument.Parse(xml).Descendants().Where(e => e.Name.LocalName == "t").Select(e => e.Value));
        }

        public void Select()
        {
            document.Application.Selection.Start = Start;
            document.Application.Selection.End = End;
        }
    }

    public class Selection : Range
    {
        internal Selection(Document document, int start, int end) : base(document, start, end)
        {
        }

        public Range Range => new Range(document, Start, End);
        public Tables Tables => document.Tables;
    }

    public class Tables : OneBasedList<Table>
    {
        /// <summary>
        /// Ignores the range and both behaviors, so the table is only listed and never enters the
        /// mail body, whereas Word inserts it at the range.
        /// </summary>
        public Table Add(Range range, int numRows, int numColumns, object defaultTableBehavior, object autoFitBehavior)
        {
            var table = new Table(numRows, numColumns);
            Add(table);
            return table;
        }
    }

    public class Table
    {
        internal Table(int rows, int columns)
        {
            Cells = new Cell[rows, columns];
            for (int i = 0; i < rows; i++)
            {
                Rows.Add(new Row());
                for (int j = 0; j < columns; j++)
                    Cells[i, j] = new Cell();
            }
        }

        public Cell[,] Cells { get; }
        public OneBasedList<Row> Rows { get; } = new OneBasedList<Row>();
        public Borders Borders { get; } = new Borders();

        public Cell Cell(int row, int column) => Cells[row - 1, column - 1];
    }

    public class Cell
    {
        public Range Range { get; } = new Range(null, 0, 0);
    }

    public class Row
    {
        public Range Range { get; } = new Range(null, 0, 0);
    }

    public class Borders
    {
        public int Enable { get; set; }
    }

    public class Shading
    {
        public WdColor BackgroundPatternColor { get; set; }
    }
}
