namespace PropertyDescriptors.XmlDialog
{
    using System;
    using System.Text;

    public static class StringHelper
    {
        /// <summary>
        /// Breaks on spaces only; a single word longer than charCount stays on one line. With
        /// charCount 70, each word counts its length plus one trailing space.
        /// </summary>
        public static string wordWrap(string input, int charCount)
        {
            StringBuilder result = new StringBuilder(input.Length + 100);
            int lineCharCount = 0;
            
            // split the incoming string into words - use default delimiter, the space character
            string[] words = input.Split(' ');
            for (int i = 0; i < words.Length; i++)
            {
                // accumulate the number of characters in each word
                lineCharCount += words[i].Length + 1;

                // conditionally append a newline char, which splits the words into sentences
                if (i != 0 && lineCharCount > charCount)
                {
                    result.Append(Environment.NewLine);
                    // The new line starts its count with the word that overflowed.
                    lineCharCount = words[i].Length + 1;
                }

                // append the word and add back the space character between each word
                result.Append(words[i] + " ");
            }

            // Trim drops the trailing space added after the last word.
            return result.ToString().Trim();
        }
    }
}
