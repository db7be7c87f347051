using System.Globalization;

namespace Automation.Core.TaskModel.WindowModel
{
    /// <summary>
    /// The id by which a step names one of the task's windows. As text it is the id's number.
    /// </summary>
    public class Indicator
    {
        private readonly int id;

        public Indicator(int id)
        {
            this.id = id;
        }

        /// <summary>
        /// Reads an indicator from its text; text that is not a number throws FormatException.
        /// </summary>
        public static Indicator Parse(string text)
        {
            return new Indicator(int.Parse(text, CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
