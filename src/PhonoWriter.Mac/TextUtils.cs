/*
 * Finds the word around a position in a string, treating whitespace, separators and punctuation as
 * boundaries.
 */
using Foundation;
using System;

namespace Jalmebex.PhonoWriter.Mac
{
    public static class TextUtils
    {
        /// <summary>
        /// Ignores the incoming length and builds a range around position.Location. It walks left
        /// while the preceding character is not a boundary, then grows right until it reaches a
        /// boundary or the end. In "hi there", location 5 gives (3, 5); location 2, right after
        /// "hi", gives (0, 2).
        /// </summary>
        public static NSRange FindWordBoundries(this string text, NSRange position)
        {
            if (position.Location < 0)
                position.Location = 0;
            var finalPosition = new NSRange(position.Location, 0);

            bool boundriesFound = false;

            // search backwards in the string, looking for a boundary character
            while (finalPosition.Location > 0 && boundriesFound == false)
            {
                boundriesFound = IsInvalidChar(text[(int)finalPosition.Location - 1]);

                if (boundriesFound == false)
                    finalPosition.Location -= 1;
            }

            boundriesFound = false;

            // search forwards in the string, looking for a boundary character
            while ((int)(finalPosition.Location + finalPosition.Length) < text.Length && boundriesFound == false)
            {
                boundriesFound = IsInvalidChar(text[(int)(finalPosition.Location + finalPosition.Length)]);

                if (boundriesFound == false)
                    finalPosition.Length += 1;
            }

            return finalPosition;
        }

        public static bool IsInvalidChar(char c)
        {
            if (char.IsWhiteSpace(c) ||
                char.IsSeparator(c) ||
                char.IsPunctuation(c))
                return true;

            return false;
        }
    }
}
