using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

[assembly: Apartment(ApartmentState.STA)]

namespace SonicTagIntegrator.Tests
{
    /// <summary>A first start makes the data folder that the tests write into.</summary>
    [SetUpFixture]
    public class FirstStart
    {
        [OneTimeSetUp]
        public void Start()
        {
            new FormHarness().Dispose();
        }
    }

    /// <summary>
    /// The main form as Program creates it, shown, with a timer that records and answers every
    /// modal box (message boxes, Question, TagQuestion, the port dialog).
    /// </summary>
    public sealed class FormHarness : IDisposable
    {
        public readonly SonicTagIntegrator Form;
        /// <summary>Each modal box seen, as "caption: message".</summary>
        public readonly List<string> Boxes = new List<string>();
        /// <summary>How a modal box is answered; OK by default.</summary>
        public Func<Form, DialogResult> Answer = box => DialogResult.OK;
        /// <summary>Runs on each tick, also while a handler loops or a box is open.</summary>
        public Action OnTick = () => { };
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        private readonly HashSet<Form> answered = new HashSet<Form>();

        public FormHarness()
        {
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !answered.Contains(f)).ToList())
                {
                    answered.Add(box);
                    FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Boxes.Add(box.Text + ": " + (text == null ? box.GetType().Name : text.GetValue(box)));
                    box.DialogResult = Answer(box);
                }
                OnTick();
            };
            timer.Start();
            Form = new SonicTagIntegrator();
            Form.Show();
        }

        public T Get<T>(string name)
        {
            return (T)typeof(SonicTagIntegrator).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public string this[string textBox]
        {
            get { return Get<TextBox>(textBox).Text; }
            set { Get<TextBox>(textBox).Text = value; }
        }

        public void Click(string button)
        {
            Get<Button>(button).PerformClick();
        }

        /// <summary>
        /// Clicks once the current tick is over: a box opened inside a tick gets no ticks.
        /// </summary>
        public void Later(string button)
        {
            Form.BeginInvoke((Action)(() => Click(button)));
        }

        public void Menu(string item)
        {
            Get<ToolStripMenuItem>(item).PerformClick();
        }

        /// <summary>Calls a private handler of the form, as its event would.</summary>
        public void Raise(string handler)
        {
            typeof(SonicTagIntegrator).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form, new object[] { Form, EventArgs.Empty });
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            Form.Dispose();
        }
    }
}
