/*
 * Extracts the text of a .pptx, slide by slide in the order of the presentation's slide ID list,
 * producing one entry per paragraph that has text. Both Convert overloads open the package
 * read-only and call GetAllText. GetAllText resolves each slide's relationship ID to its SlidePart
 * and gathers that slide's paragraph texts. The entries are then joined with CRLF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;

namespace MailIndexer.Converters
{
    public class PPTToTxtConverter
    {
        /// <summary>
        /// Get the text out of a Powerpoint document (.pptx)
        /// </summary>
        public static string Convert(string presentationFile)
        {
            // Open the presentation as read-only.
            using (PresentationDocument presentationDocument = PresentationDocument.Open(presentationFile, false))
            {
                IEnumerable<string> text = GetAllText(presentationDocument);
                // Joining with \r\n puts each paragraph on its own line; a presentation with no
                // text yields an empty string.
                return string.Join("\r\n", text);
            }
        }

        public static string Convert(Stream s)
        {
            // Open the presentation as read-only.
            using (PresentationDocument presentationDocument = PresentationDocument.Open(s, false))
            {
                IEnumerable<string> text = GetAllText(presentationDocument);
                return string.Join("\r\n", text);
            }
        }


        /// <summary>
        /// Get All the text from a presentation
        /// </summary>
        static IEnumerable<string> GetAllText(PresentationDocument presentationDocument)
        {
            if (presentationDocument == null)
            {
                throw new ArgumentNullException("presentationDocument");
            }

            var listOfTexts = new List<string>();
            // Get the presentation part of the document.
            PresentationPart presentationPart = presentationDocument.PresentationPart;
            // A package without a presentation part or slide list gives an empty list rather than
            // an error.
            if (presentationPart != null && presentationPart.Presentation != null)
            {
                if (presentationPart.Presentation.SlideIdList != null)
                {
                    foreach (SlideId slideId in presentationPart.Presentation.SlideIdList)
                    {
                        string relId = slideId.RelationshipId;
                        // GetPartById turns the relationship ID stored on the slide entry into the
                        // slide's own part.
                        string[] slideTexts = GetAllTextInSlide((SlidePart)presentationPart.GetPartById(relId));
                        // Null comes back for a slide with no text, so that slide adds nothing.
                        if (slideTexts != null)
                            listOfTexts.AddRange(slideTexts);
                    }
                }
            }

            return listOfTexts;
        }

        /// <summary>
        /// Get the text from a specified slide in a presentation
        /// </summary>
        /// <returns>The paragraph texts of the slide, or null when it has none</returns>
        static string[] GetAllTextInSlide(SlidePart slidePart)
        {
            if(slidePart == null)
            {
                throw new ArgumentNullException("slidePart");
            }

            var texts = new LinkedList<string>();
            // Get the slide part of the slide.
            if(slidePart.Slide != null)
            {
                // Get the text for each paragraph in this slide.
                foreach(var paragraph in slidePart.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>())
                {
                    // Text runs inside one paragraph are joined without separators, so runs Hel
                    // and lo give Hello.
                    StringBuilder paragraphText = new StringBuilder();
                    foreach(var text in paragraph.Descendants<DocumentFormat.OpenXml.Drawing.Text>())
                    {
                        paragraphText.Append(text.Text);
                    }
                    // Paragraphs without text are dropped, so blank lines never reach the output.
                    if(paragraphText.Length > 0)
                        texts.AddLast(paragraphText.ToString());
                }
            }

            if (texts.Count > 0)
                return texts.ToArray();
            return null;
        }
    }
}
