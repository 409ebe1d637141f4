/*
 * Scores how alike two strings are by computing their edit distance with dynamic programming and
 * scaling it to a fraction. The public percent method calls the private distance method, which
 * fills a table cell by cell using the minimum helper. No state is kept between calls.
 */
using System;

namespace Dragon_Center
{
    internal class Levenshtein_Distance
    {


        private int LowerOfThree(int first, int second, int third)
        {
            var min = Math.Min(first, second);
            return Math.Min(min, third);
        }
        public Levenshtein_Distance()
        {

        }
        // ReSharper disable once IdentifierTypo
        private int LevenshteinDistance(String str1, String str2)
        {

            // distance[i, j] holds the edits needed to turn the first i chars of str1 into the
            // first j chars of str2.
            int[,] distance;
            int stringLength1 = str1.Length;
            int stringLength2 = str2.Length;
            int cost = 0;
            char stringChar1, stringChar2;
            int i = 0;
            int j = 0;

            // An empty string needs one insertion per char of the other.
            if (stringLength1 == 0)
            {
                return stringLength2;
            }
            if (stringLength2 == 0)
            {
                return stringLength1;
            }

            distance = new int[stringLength1 + 1, stringLength2 + 1];

            // Turning a prefix into an empty string costs its length.
            for (i = 0; i <= stringLength1; i++)
            {
                distance[i, 0] = i;
            }

            for (j = 0; j <= stringLength2; j++)
            {
                distance[0, j] = j;
            }

            for (i = 1; i <= stringLength1; i++)
            {
                stringChar1 = str1[i - 1];

                for (j = 1; j <= stringLength2; j++)
                {
                    stringChar2 = str2[j - 1];

                    if (stringChar1.Equals(stringChar2))
                    {
                        cost = 0;
                    }
                    else
                    {
                        cost = 1;
                    }

                    // Takes the cheapest of delete, insert, or substitute-or-keep; e.g. "cat" to
                    // "cut" gives 1.
                    distance[i, j] = this.LowerOfThree(distance[i - 1, j] + 1, distance[i, j - 1] + 1, distance[i - 1, j - 1] + cost);
                }
            }
            return distance[stringLength1, stringLength2];
        }

        // returns the percentage similarity of two strings

        public decimal LevenshteinDistancePercent(String str1, String str2)
        {
            double stepsToSame = LevenshteinDistance(str1, str2);
            int maxLength = Math.Max(str1.Length, str2.Length);
            // Two empty strings count as fully alike.
            if (maxLength == 0)
            {
                return 1;
            }
            // Ranges 0 to 1; e.g. "cat", "cut": 1 - 1/3 ≈ 0.667.
            return (1 - (((decimal)stepsToSame) / maxLength));
        }

    }
}
