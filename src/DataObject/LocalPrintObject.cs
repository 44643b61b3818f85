/*
 * Holds one print request as read from JSON: the target printer role, the content type, the text
 * or URI list, and the font.
 */
using System;

namespace Ralbetra.Space.Shared.DataObject
{
    public class LocalPrintObject
    {
        public TargetPrinter PrintTarget { get; set; }
        public string ContentType { get; set; }
        public string Content { get; set; }
        public string Font { get; set; }
        public Int32 FontSize { get; set; }
    }

    public enum TargetPrinter { system, application, specialty }
}
