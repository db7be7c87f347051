/*
 * Holds one step as the task file's XML stores it. Reading and writing go through text:
 * SetParameter turns a value into text and GetParameter hands that text back, or turns a grid into
 * a two-dimensional array. The two-argument GetParameter calls the one-argument form and can then
 * decode the text as an image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Automation.Core.TaskModel.CommandModel
{
    /// <summary>
    /// A command as written in the task file. Parameter values are kept as text; an image is
    /// kept as its PNG bytes in base 64, a grid as rows of cells.
    /// </summary>
    public class Command : ICommand
    {
        /// <summary>
        /// Parameters starts empty so that Find in GetParameter and SetParameter works before any
        /// parameter exists.
        /// </summary>
        public Command()
        {
            Group = string.Empty;
            Name = string.Empty;
            UnderProductType = string.Empty;
            EventData = string.Empty;
            Parameters = new List<Parameter>();
        }

        [XmlAttribute]
        public string Group { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute("Disabled")]
        public bool IsDisabled { get; set; }

        [XmlAttribute]
        public bool AllowSnap { get; set; }

        [XmlAttribute("ProductType")]
        public string UnderProductType { get; set; }

        public string EventData { get; set; }

        [XmlElement("Parameter")]
        public List<Parameter> Parameters { get; set; }

        [XmlIgnore]
        public ITask ParentTask { get; set; }

        public object GetParameter(string name)
        {
            // Names match exactly and case-sensitively; with duplicate names the first one wins.
            Parameter parameter = Parameters.Find(p => p.Name == name);
            if (parameter == null)
            {
                return null;
            }
            if (parameter.Grid == null)
            {
                return parameter.Value;
            }
            // A grid comes back as a two-dimensional array, [row, column].
            string[,] grid = new string[parameter.Grid.Length, parameter.Grid.Select(row => row.Length).DefaultIfEmpty().Max()];
            for (int row = 0; row < parameter.Grid.Length; row++)
            {
                for (int column = 0; column < parameter.Grid[row].Length; column++)
                {
                    grid[row, column] = parameter.Grid[row][column];
                }
            }
            return grid;
        }

        public object GetParameter(string name, bool isImage)
        {
            // Only text parameters suit this overload: a grid parameter comes back as string[,],
            // and this cast throws on it.
            string value = (string)GetParameter(name);
            if (!isImage)
            {
                return value;
            }
            // A parameter set to no image comes back as no image.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            // The text is decoded as the base-64 PNG that SetParameter writes; text that is not
            // base 64 throws FormatException.
            return new Bitmap(new MemoryStream(Convert.FromBase64String(value)));
        }

        public string SetParameter(string name, object value)
        {
            string text;
            // Images are checked before anything else, so a Bitmap is stored as PNG bytes in base
            // 64 and not as its ToString text.
            Image image = value as Image;
            if (image != null)
            {
                MemoryStream stream = new MemoryStream();
                image.Save(stream, ImageFormat.Png);
                text = Convert.ToBase64String(stream.ToArray());
            }
            else
            {
                // Invariant culture writes 1.5 as "1.5" whatever the machine's culture; a null
                // value is stored as null.
                text = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            Parameter parameter = Parameters.Find(p => p.Name == name);
            if (parameter == null)
            {
                Parameters.Add(new Parameter { Name = name, Value = text });
            }
            else
            {
                // Only Value changes; a grid already on the parameter stays, and GetParameter
                // still returns the grid.
                parameter.Value = text;
            }
            // No failure is reported, so callers always get an empty string.
            return string.Empty;
        }

        public void InitializeParameters()
        {
            Parameters.Clear();
        }

        public string Validate()
        {
            if (string.IsNullOrEmpty(Group) || string.IsNullOrEmpty(Name))
            {
                return "The command has no group or no name.";
            }
            return string.Empty;
        }
    }
}
