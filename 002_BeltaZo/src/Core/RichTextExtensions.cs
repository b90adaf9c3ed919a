/*
 * Extension helpers that fill WPF flow documents and paragraphs with plain text runs.
 */
using System.Windows.Documents;

namespace BeltaZo.Core
{
    public static class RichTextExtensions
    {
        public static void Clear(this FlowDocument document) { document.Blocks.Clear(); }

        /// <summary>
        /// Replaces all existing blocks with a single paragraph that holds the text as one run.
        /// </summary>
        public static void SetText(this FlowDocument document, string text)
        {
            document.Clear();
            document.Blocks.Add(new Paragraph(new Run(text)));
        }

        public static void Add(this Paragraph paragraph, string text) { paragraph.Inlines.Add(new Run(text)); }

        /// <summary>
        /// Returns the added Bold inline itself, not the paragraph.
        /// </summary>
        public static Inline AddBold(this Paragraph paragraph, string text)
        {
            var bold = new Bold(new Run(text));
            paragraph.Inlines.Add(bold);
            return bold;
        }
    }
}
