// Stand-in of the RTF reading and writing of Cocoa's text system: fonts, sizes, bold, italic, underline, alignment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AppKit
{
    internal static class Rtf
    {
        public static string Write(NSTextStorage storage, int location, int length)
        {
            var runs = storage.Runs.Skip(location).Take(length).ToList();
            var fonts = runs.Select(r => r.Font.Family).Distinct().DefaultIfEmpty("Helvetica").ToList();
            var rtf = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252{\\fonttbl");
            for (int i = 0; i < fonts.Count; i++) rtf.Append($"\\f{i}\\fnil {fonts[i]};");
            rtf.Append("}\n\\pard");
            Attributes previous = null;

            for (int i = 0; i < runs.Count; i++)
            {
                var a = runs[i];
                if (previous == null || a.Alignment != previous.Alignment) rtf.Append(a.Alignment == NSTextAlignment.Center ? "\\qc" : a.Alignment == NSTextAlignment.Right ? "\\qr" : "\\ql");
                if (previous == null || a.Font != previous.Font || a.Underline != previous.Underline)
                {
                    bool bold = a.Font.Traits.HasFlag(NSFontSymbolicTraits.BoldTrait), italic = a.Font.Traits.HasFlag(NSFontSymbolicTraits.ItalicTrait);
                    rtf.Append($"\\f{fonts.IndexOf(a.Font.Family)}\\fs{(int)(a.Font.PointSize * 2)}{(bold ? "\\b" : "\\b0")}{(italic ? "\\i" : "\\i0")}{(a.Underline ? "\\ul" : "\\ulnone")} ");
                }
                previous = a;
                char c = storage.Text[location + i];
                rtf.Append(c == '\n' ? "\\par\n" : c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? $"\\u{(short)c}?" : c.ToString());
            }

            return rtf.Append('}').ToString();
        }

        public static void Read(string rtf, NSTextStorage storage)
        {
            var fonts = Regex.Matches(rtf, @"\\f(\d+)\\f\w+ ([^;]*);").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            var body = Regex.Replace(rtf, @"\{\\fonttbl[^}]*\}|\{\\\*[^}]*\}|\{\\colortbl[^}]*\}", "");
            body = Regex.Replace(body, @"\\u(-?\d+)\??", u => ((char)(ushort)short.Parse(u.Groups[1].Value)).ToString());
            var current = storage.Typing;
            string family = current.Font.Family;
            double size = (double)current.Font.PointSize;
            NSFontSymbolicTraits traits = 0;
            bool underline = false;
            var alignment = NSTextAlignment.Left;
            storage.Replace(0, storage.Text.Length, string.Empty, current);

            // Braces are skipped rather than scoped, so a formatting change inside a group stays
            // in force after the group closes, and \pard and \plain are not recognised. The Cocoa
            // text system's RTF reader restores the state at the end of each group.
            foreach (Match m in Regex.Matches(body, @"\\([a-z]+)(-?\d+)? ?|\\'([0-9a-f]{2})|\\([\\{}])|\\\n|([^\\{}\r\n])", RegexOptions.IgnoreCase))
            {
                string text = null;
                int.TryParse(m.Groups[2].Value, out int n);
                switch (m.Groups[1].Value)
                {
                    // A \'xx escape becomes the character with that code, without mapping through
                    // the ansicpg1252 code page that Write declares, as the Cocoa text system
                    // does.
                    case "": text = m.Groups[3].Success ? ((char)Convert.ToInt32(m.Groups[3].Value, 16)).ToString() : m.Groups[4].Success ? m.Groups[4].Value : m.Groups[5].Success ? m.Groups[5].Value : "\n"; break;
                    case "par": case "line": text = "\n"; break;
                    case "f": family = fonts.TryGetValue(n.ToString(), out var f) ? f : family; break;
                    case "fs": size = n / 2.0; break;
                    case "b": traits = m.Groups[2].Success && n == 0 ? traits & ~NSFontSymbolicTraits.BoldTrait : traits | NSFontSymbolicTraits.BoldTrait; break;
                    case "i": traits = m.Groups[2].Success && n == 0 ? traits & ~NSFontSymbolicTraits.ItalicTrait : traits | NSFontSymbolicTraits.ItalicTrait; break;
                    case "ul": underline = !m.Groups[2].Success || n != 0; break;
                    case "ulnone": underline = false; break;
                    case "ql": alignment = NSTextAlignment.Left; break;
                    case "qc": alignment = NSTextAlignment.Center; break;
                    case "qr": alignment = NSTextAlignment.Right; break;
                }
                if (text == null) continue;
                storage.Replace(storage.Text.Length, 0, text, new Attributes(new NSFont(family, (nfloat)size, traits), underline, alignment));
            }
        }
    }
}
