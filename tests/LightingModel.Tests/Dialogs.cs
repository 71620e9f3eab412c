using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LightingModel.Tests
{
    /// <summary>
    /// Answers the dialogs and message boxes that an action opens, as a user would: a timer on the test's
    /// thread ticks inside their modal loops, hands each new form to the next respondent and closes each
    /// message box, keeping its text.
    /// </summary>
    internal static class Dialogs
    {
        /// <summary>
        /// Respondents are used in the order forms appear; a form with no respondent left is closed
        /// unanswered.
        /// </summary>
        public static List<string> Answer(Action action, params Action<Form>[] respondents)
        {
            var messages = new List<string>();
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>()); // forms left open before are not this action's
            var queue = new Queue<Action<Form>>(respondents);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // After 60 s every open form is closed, including ones open before the
                        // action.
                        if (watch.Elapsed.TotalSeconds > 60) // a dialog nobody answered: close it, so that the test fails instead of hanging
                        {
                            form.Close();
                            continue;
                        }
                        // Each form is handled once: Add returns false for one already seen.
                        if (!seen.Add(form))
                            continue;
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            // The text is read from a private field by name; a MessageBox form
                            // without that field makes GetValue throw.
                            messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                            form.Close();
                        }
                        else if (queue.Count > 0)
                            queue.Dequeue()(form);
                        else
                            form.Close();
                    }
                };
                timer.Start();
                // The action runs synchronously; the timer is disposed when it returns, so forms
                // opened later are not answered.
                action();
            }
            return messages;
        }

        /// <summary>
        /// Find searches all descendants; Single throws when the name is absent or repeated.
        /// </summary>
        public static T Control<T>(Form form, string name) where T : Control =>
            (T)form.Controls.Find(name, true).Single();

        /// <summary>Clicks a button as a user can: only one that is shown inside its window's client area.</summary>
        public static void Click(Form form, string name)
        {
            var button = Control<Button>(form, name);
            // Both rectangles are compared in screen coordinates.
            Assert.True(button.Visible && form.RectangleToScreen(form.ClientRectangle).Contains(button.RectangleToScreen(button.ClientRectangle)), name + " lies outside its window");
            button.PerformClick();
        }
    }
}
