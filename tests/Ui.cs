using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Tests
{
    /// <summary>Drives the windows as a user would: clicks, and answers to modal windows from a timer.</summary>
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        public static readonly List<string> Messages = new List<string>();

        public static T Get<T>(object o, string name)
        {
            Type t = o as Type ?? o.GetType();
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return (T)f.GetValue(o is Type ? null : o);
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object o, string method, params object[] args)
        {
            Type t = o as Type ?? o.GetType();
            return t.GetMethod(method, Any).Invoke(o is Type ? null : o, args);
        }

        public static void Click(object form, string button)
        {
            Click(Get<Control>(form, button));
        }

        public static void Click(Control c)
        {
            typeof(Control).GetMethod("OnClick", Any).Invoke(c, new object[] { EventArgs.Empty });
        }

        /// <summary>A step acts on a window once it is open.</summary>
        public class Step
        {
            public Func<Form> Find;
            public Action<Form> Act;
        }

        /// <summary>
        /// Runs the steps in order from timers. Once a step's window is open, the rest of the
        /// steps get a timer of their own before the step acts, so a modal window it opens is
        /// answered by the next step (a timer does not tick again while its tick runs).
        /// </summary>
        public static void Script(params Step[] steps)
        {
            if (steps.Length == 0) return;
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form f = steps[0].Find();
                if (f == null) return;
                timer.Stop();
                timer.Dispose();
                Script(steps.Skip(1).ToArray());
                steps[0].Act(f);
            };
            timer.Start();
        }

        public static Form Open(Func<Form, bool> match)
        {
            return Application.OpenForms.Cast<Form>().ToList().LastOrDefault(f => f.Visible && match(f));
        }

        public static Step On<T>(Action<T> act) where T : Form
        {
            return new Step { Find = () => Open(x => x is T), Act = f => act((T)f) };
        }

        /// <summary>
        /// Answers the next message box and keeps its text. The box is taken from its owner first:
        /// a window left with an owned box fails in Mono's finalizer once GDI+ has shut down at exit.
        /// </summary>
        public static Step Box(DialogResult answer = DialogResult.OK)
        {
            return new Step
            {
                Find = () => Open(x => x.GetType().Name == "MessageBoxForm"),
                Act = f => { Messages.Add(Get<string>(f, "msgbox_text")); f.Owner = null; f.DialogResult = answer; }
            };
        }

        public static string LastMessage { get { return Messages.Count == 0 ? null : Messages[Messages.Count - 1]; } }

        /// <summary>A first start: no settings, then the program's own start-up check.</summary>
        public static void FreshRegistry()
        {
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Evritra", false);
            using (var window = new TvGpsApp.TvGpsApp())
                Call(typeof(TvGpsApp.TvGpsApp).Assembly.GetType("TvGpsApp.Program"), "CheckRegistry", window);
        }

        public static RegistryKey GpsKey(string sub = null)
        {
            return Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler" + (sub == null ? "" : "\\" + sub));
        }

        /// <summary>
        /// Values of the GpsEnabler key as the next start reads them: Mono writes its registry files
        /// a few seconds after a change, and a new application domain reads them afresh.
        /// </summary>
        public static object[] StoredGpsValues(params string[] names)
        {
            System.Threading.Thread.Sleep(4000);
            AppDomain next = AppDomain.CreateDomain("next start", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(Ui).Assembly.Location) });
            try
            {
                next.SetData("names", names);
                next.DoCallBack(ReadGpsValues);
                return (object[])next.GetData("values");
            }
            finally
            {
                AppDomain.Unload(next);
            }
        }

        static void ReadGpsValues()
        {
            AppDomain.CurrentDomain.SetData("values", ((string[])AppDomain.CurrentDomain.GetData("names")).Select(n => GpsKey().GetValue(n)).ToArray());
        }

        /// <summary>Writes the GPS Enabler stand-in's settings: its defaults with these changes.</summary>
        public static void Gpse(params string[] settings)
        {
            string path = GPSESvr.CGPSEnablerClass.SettingsPath;
            if (File.Exists(path)) File.Delete(path);
            new GPSESvr.CGPSEnablerClass().GetTrackingState(out uint ret, out uint state);
            File.AppendAllLines(path, settings);
        }

        public static string GpseValue(string key)
        {
            return File.ReadAllLines(GPSESvr.CGPSEnablerClass.SettingsPath).Last(l => l.StartsWith(key + "=")).Substring(key.Length + 1);
        }
    }

    /// <summary>
    /// A window manager (openbox) on the test display while it lives: under Xvfb alone a window
    /// never gets minimized.
    /// </summary>
    public sealed class WindowManager : IDisposable
    {
        readonly Process openbox;

        public WindowManager()
        {
            string ready = Path.Combine(Path.GetTempPath(), "wm" + Guid.NewGuid().ToString("N"));
            openbox = Process.Start(new ProcessStartInfo("openbox", "--startup \"touch " + ready + "\"") { UseShellExecute = false });
            for (int i = 0; i < 100 && !File.Exists(ready); i++) System.Threading.Thread.Sleep(50);
        }

        public void Dispose()
        {
            openbox.Kill();
            openbox.WaitForExit();
        }
    }
}
