using System;
using System.IO;
using System.Xml.Serialization;

namespace TA.Recorder.Standard
{
    /// <summary>
    /// The kinds of recorded mouse events.
    /// </summary>
    public enum MacroEventType
    {
        MouseMove,
        MouseDown,
        MouseUp,
        MouseWheel
    }

    /// <summary>
    /// The kinds of mouse events a mouse step plays.
    /// </summary>
    public enum MacroMouseEventType
    {
        MouseMove,
        MouseDown,
        MouseUp,
        MouseWheel
    }

    /// <summary>
    /// The parameters of the mouse wheel step.
    /// </summary>
    public enum MousewheelXml
    {
        MouseScroll,
        MouseWheels,
        Delay,
        Iterations,
        Scroll
    }

    /// <summary>
    /// The data of a recorded mouse event; Delta is the wheel's turn.
    /// </summary>
    public class MouseEventData
    {
        public int Delta;
    }

    /// <summary>
    /// A recorded mouse event: its kind, its data and the milliseconds since the one before.
    /// </summary>
    public class MouseEvent
    {
        public MacroEventType MacroEventType;
        public MouseEventData MouseData = new MouseEventData();
        public int TimeSinceLastEvent;
    }

    /// <summary>
    /// Reads the recorder's objects from their XML.
    /// </summary>
    public static class SerializeDeserialize
    {
        public static object DeserializeAAObject(string xml, Type type)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
