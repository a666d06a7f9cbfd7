// Part of the runner that does the host program's part (not the host): the person's work in the
// add-in's windows, scripted in the model's "steps" and run one per tick of a WinForms timer on
// the UI thread, so the window commands run headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RevitHost
{
    internal class Steps
    {
        private readonly Queue<JObject> steps;
        private int done;
        private System.Windows.Forms.Timer timer;
        private bool hooked;

        internal Steps(Queue<JObject> steps) { this.steps = steps; }

        /// <summary>
        /// The timer starts once a window's message loop first goes idle. Under Mono without a
        /// display no window can open, and even hooking the loop would fail, so nothing is hooked.
        /// </summary>
        internal void Start()
        {
            hooked = Type.GetType("Mono.Runtime") == null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"));
            if (hooked)
            {
                Application.ThreadException += Unhandled;
                Application.Idle += Idle;
            }
        }

        internal void Stop()
        {
            if (hooked)
            {
                Application.Idle -= Idle;
                Application.ThreadException -= Unhandled;
                timer?.Dispose();
            }
        }

        private void Idle(object sender, EventArgs e)
        {
            Application.Idle -= Idle;
            timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += Tick;
            timer.Start();
        }

        /// <summary>As the host's "Continue" on an error in a window: print it and go on.</summary>
        private static void Unhandled(object sender, ThreadExceptionEventArgs e)
        {
            Console.WriteLine("A window's handler threw " + e.Exception.GetType().Name + ": " + e.Exception.Message);
        }

        private void Tick(object sender, EventArgs e)
        {
            if (steps.Count == 0)
            {
                timer.Stop();
                if (Application.OpenForms.Count > 0)
                {
                    Console.WriteLine("Window steps done: the open windows are closed.");
                    Application.Exit();
                }
                return;
            }
            JObject step = steps.Dequeue();
            done++;
            Action act;
            try
            {
                act = Act(step);
            }
            catch (Exception x)
            {
                timer.Stop();
                Console.WriteLine("Window step " + done + " " + step.ToString(Formatting.None) + " failed: " + x.Message);
                Application.Exit();
                return;
            }
            try
            {
                act();
            }
            catch (Exception x)
            {
                // What the add-in's own handler throws goes where it would in the host.
                Unhandled(this, new ThreadExceptionEventArgs(x is TargetInvocationException ? x.InnerException : x));
            }
        }

        /// <summary>
        /// {"form", "action": "close"}, or {"form", "control", "action", "value"} with action
        /// click, select (an item by its shown text), text, check or uncheck. The form and the
        /// control are found by Name; a disabled control cannot be used, as for a person.
        /// </summary>
        private static Action Act(JObject step)
        {
            string action = (string)step["action"];
            string value = (string)step["value"];
            Form form = Application.OpenForms[(string)step["form"]] ?? throw new InvalidOperationException("no open window named " + step["form"]);
            if (action == "close")
            {
                return form.Close;
            }
            Control control = form.Controls.Find((string)step["control"], true).FirstOrDefault() ?? throw new InvalidOperationException("the window has no control named " + step["control"]);
            if (!control.Enabled)
            {
                throw new InvalidOperationException(control.Name + " is disabled");
            }
            switch (action)
            {
                case "click":
                    if (control is Button button)
                    {
                        return button.PerformClick;
                    }
                    return () => typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                case "select":
                    ListControl list = control as ListControl ?? throw new InvalidOperationException(control.Name + " is not a list");
                    List<object> items = (control is ComboBox combo ? (IList)combo.Items : ((ListBox)control).Items).Cast<object>().ToList();
                    int index = items.FindIndex(item => list.GetItemText(item) == value);
                    if (index < 0)
                    {
                        throw new InvalidOperationException(control.Name + " has no item \"" + value + "\"");
                    }
                    return () => list.SelectedIndex = index;
                case "text":
                    return () => control.Text = value;
                case "check":
                case "uncheck":
                    if (control is CheckBox box)
                    {
                        return () => box.Checked = action == "check";
                    }
                    RadioButton radio = control as RadioButton ?? throw new InvalidOperationException(control.Name + " is not a check box or radio button");
                    return () => radio.Checked = action == "check";
                default:
                    throw new InvalidOperationException("unknown action " + action);
            }
        }
    }
}
