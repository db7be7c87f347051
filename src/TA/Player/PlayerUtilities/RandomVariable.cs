using System;
using System.Text;

namespace TA.Player.PlayerUtilities
{
    /// <summary>
    /// A variable that gives a new random number or string each time it is read.
    /// </summary>
    public class RandomVariable
    {
        private static readonly Random random = new Random();

        public string VariableOption;

        public int RandomNumber()
        {
            return random.Next();
        }

        /// <summary>
        /// Eight random letters.
        /// </summary>
        public string RandomString()
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                text.Append((char)('a' + random.Next(26)));
            }
            return text.ToString();
        }
    }
}
