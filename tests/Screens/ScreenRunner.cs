using System;
using System.Linq;
using System.Windows.Forms;

namespace TA.Player.Tests.Screens
{
    /// <summary>
    /// Shows a screen modally under the test display and works it from timers, so a test never
    /// waits on a person: any window still open after the time limit is closed.
    /// </summary>
    internal static class ScreenRunner
    {
        internal static DialogResult Show(Form form, Action work, int limitMs = 15000)
        {
            using (Timer step = new Timer { Interval = 300 })
            using (Timer limit = new Timer { Interval = limitMs })
            {
                step.Tick += (s, e) => { step.Stop(); work(); };
                limit.Tick += (s, e) => { limit.Stop(); CloseAllBut(null); };
                form.Shown += (s, e) => { step.Start(); limit.Start(); };
                return form.ShowDialog();
            }
        }

        /// <summary>
        /// Closes, after a short wait, every window opened over the given form (a message box).
        /// </summary>
        internal static void CloseOthersSoon(Form form)
        {
            Timer timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) => { timer.Dispose(); CloseAllBut(form); };
            timer.Start();
        }

        internal static T Find<T>(Control parent) where T : Control
        {
            return All(parent).OfType<T>().First();
        }

        internal static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        private static void CloseAllBut(Form keep)
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (open != keep)
                {
                    open.Close();
                }
            }
        }
    }
}
