using System;
using System.Text;

namespace Library
{
    public static class Randomize
    {
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        /// <summary>
        /// One generator for all calls, so names made in quick succession differ.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// length letters and digits picked at random.
        /// </summary>
        public static string RandomString(int length)
        {
            var sb = new StringBuilder(length);
            lock (_random)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(Chars[_random.Next(Chars.Length)]);
                }
            }
            return sb.ToString();
        }
    }
}
