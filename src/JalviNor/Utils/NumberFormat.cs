using System;

namespace JalviNor.Utils
{
    /// <summary>
    /// Fixed-width numbers in base 36 (0-9, A-Z), as they travel in the protocol
    /// </summary>
    public class NumberFormat
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static string GetBaseNumberStringfromInt(int number, int width)
        {
            string s = "";
            do
            {
                s = Digits[number % Digits.Length] + s;
                number /= Digits.Length;
            } while (number > 0);
            return s.PadLeft(width, '0');
        }

        public static int GetIntFromBaseNumberString(string number)
        {
            int value = 0;
            foreach (char c in number.ToUpper())
                value = value * Digits.Length + Digits.IndexOf(c);
            return value;
        }
    }
}
