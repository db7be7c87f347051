// Stand-in for the runner that replays a SMART step by finding the recorded image of its object
// on the screen (ImageRuns.ImageRunner). This machine has no Windows windows to match an image
// in: the image is never found, and the run answers so. Built into the program
// (TA.Player.csproj), since it takes the program's SMART command.
using System;
using TA.SMARTRecording;

namespace ImageRuns
{
    public class ImageRunner
    {
        /// <summary>
        /// Text the step types once the image is found.
        /// </summary>
        public string ebovq4k29;

        /// <summary>
        /// Takes the step, its window and the task executor; the stand-in does not use them.
        /// </summary>
        public ImageRunner(SMARTRecorderCommand command, IntPtr hWnd, object executor)
        {
        }

        /// <summary>
        /// Finds no image: a non-empty result, which the step reports as its error.
        /// </summary>
        public string ekAT7pALd()
        {
            return "No Windows windows here: the recorded image was not found.";
        }
    }
}
