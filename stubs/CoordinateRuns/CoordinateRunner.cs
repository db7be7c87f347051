// Stand-in for the runner that replays a SMART step by clicking or typing at its recorded
// coordinates in the window (CoordinateRuns.CoordinateRunner). This machine has no Windows
// windows to act in: nothing is clicked or typed, and the run answers so. Built into the program
// (TA.Player.csproj), since it takes the program's SMART command.
using System;
using TA.SMARTRecording;

namespace CoordinateRuns
{
    public class CoordinateRunner
    {
        /// <summary>
        /// X of the point, relative to the window.
        /// </summary>
        public int exUDVWDbc;

        /// <summary>
        /// Y of the point, relative to the window.
        /// </summary>
        public int e2RAIpCvr;

        /// <summary>
        /// Text the step types at the point.
        /// </summary>
        public string euOUXWiCm;

        /// <summary>
        /// Takes the step, its window and the task executor; the stand-in does not use them.
        /// </summary>
        public CoordinateRunner(SMARTRecorderCommand command, IntPtr hWnd, object executor)
        {
        }

        /// <summary>
        /// Acts on nothing: a non-empty result, which the step reports as its error.
        /// </summary>
        public string envaCru0T()
        {
            return "No Windows windows here: nothing was played at the recorded point.";
        }
    }
}
