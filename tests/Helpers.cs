/*
 * Helpers that start the whole application on the test thread, drive it, and read results back.
 * Gui runs the program's startup inside its own message loop and runs the test from a one-shot
 * timer tick, so every other helper here runs on the UI thread against the live form reached
 * through ServiceManager.Current. Answer works the same way one level deeper, polling for a modal
 * window while an action blocks on it. Tests run one at a time because they share that global
 * application, the settings store and Console.Out.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Cyotek;
using Cyotek.ApplicationServices;
using Cyotek.Spriter.ApplicationServices;
using Cyotek.Spriter.Client;
using Cyotek.Spriter.Ui;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  internal static class Run
  {
    public static ISpriterApplication App => (ISpriterApplication)ServiceManager.Current.Application;

    public static MainForm Form => (MainForm)ServiceManager.Current.Application;

    // Runs Startup.Main with the arguments and the test inside its message loop, then closes.
    public static void Gui(Action test, params string[] args)
    {
      Exception error = null;
      Timer timer = new Timer { Interval = 10 };

      // Set before Main runs so that startup reads these as its command line, for example a
      // project file to open.
      CommandLineTokenizer.DefaultArguments = args;
      timer.Tick += (s, e) =>
      {
        // Stopped first so the test runs once, even if it pumps messages itself through Answer or
        // WaitFor.
        timer.Stop();

        try
        {
          test();
        }
        catch (Exception ex)
        {
          // Caught here because an exception thrown from a timer tick would surface inside the
          // application's message loop rather than in the test.
          error = ex;
        }

        // Cleared so that closing does not raise the save-changes prompt, which would block Main
        // from returning.
        Form.IsDirty = false;
        Form.Close();
      };
      timer.Start();
      // Blocks until the form closes at the end of the tick; the timer only fires once this loop
      // is pumping.
      typeof(Startup).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

      if (error != null)
      {
        // Rethrown after Main returns, keeping the original stack trace so assertion failures
        // report where they happened.
        ExceptionDispatchInfo.Capture(error).Throw();
      }
    }

    // Does the action; its modal window goes to inspect, then closes with the result. Returns the
    // window's title, message and controls' text, or null when none opened.
    public static string Answer(DialogResult result, Action action, Action<Form> inspect = null)
    {
      string text = null;
      // The tick fires inside the modal loop that action enters, so the dialog can be found and
      // closed while action is still blocked on it.
      Timer timer = new Timer { Interval = 50 };

      timer.Tick += (s, e) =>
      {
        // The last open modal form is taken as the newest dialog.
        Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);

        if (dialog != null)
        {
          timer.Stop();
          inspect?.Invoke(dialog);
          // Joins the title, a private message field read by reflection (empty when the form has
          // none) and the text of every nested control, so callers can search all visible wording.
          text = dialog.Text + ": " + dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog) + string.Join(" ", All<Control>(dialog).Select(c => c.Text));
          // Setting DialogResult on a modal form ends its loop and lets action return.
          dialog.DialogResult = result;
        }
      };
      timer.Start();
      action();
      // If no dialog ever opened, action has returned normally and text is still null.
      timer.Stop();

      return text;
    }

    /// <summary>
    /// Depth-first: for each child its descendants come before the child itself, so index 0 is the
    /// first match in that order.
    /// </summary>
    public static T[] All<T>(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => All<T>(c).Concat(c is T t ? new[] { t } : new T[0])).ToArray();

    public static void Command<T>() => ServiceManager.Current.CommandManager[typeof(T)].Execute();

    public static void WaitFor(Func<bool> condition)
    {
      Stopwatch watch = Stopwatch.StartNew();

      // Pumps messages so that handlers queued to the UI thread, such as disk-change updates, can
      // run, for up to 10 seconds.
      while (!condition() && watch.ElapsedMilliseconds < 10000)
      {
        Application.DoEvents();
      }

      // Checked again after the timeout so a condition that never became true fails the test.
      Assert.True(condition());
    }

    /// <summary>
    /// Calls the form's protected OnDragDrop directly with a file-drop data object, skipping the
    /// real drag-and-drop exchange.
    /// </summary>
    public static void Drop(params string[] files) => typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });

    public static string Label(string name) => Form.StatusStrip.Items[name].Text;

    public static (int, string) Cli(params string[] args)
    {
      StringWriter output = new StringWriter();
      TextWriter console = Console.Out;

      // Console output is captured so the runner's text can be returned with its exit code.
      Console.SetOut(output);

      try
      {
        return ((int)Type.GetType("Cyotek.Spriter.CommandLineClient.SpriterCommandLineRunner, Cyotek.Spriter.CommandLineClient").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args }), output.ToString());
      }
      finally
      {
        // Restored even when the runner throws, so later tests still write to the real console.
        Console.SetOut(console);
      }
    }

    // A new folder with a square PNG of each size; image i is red i * 10.
    public static string Images(params int[] sizes)
    {
      // A fresh GUID-named folder keeps each call's files apart; with no sizes it is an empty
      // folder.
      string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

      Directory.CreateDirectory(folder);

      for (int i = 0; i < sizes.Length; i++)
      {
        using (Bitmap bitmap = new Bitmap(sizes[i], sizes[i]))
        {
          using (Graphics g = Graphics.FromImage(bitmap))
          {
            // Red is 10 * i, so i0 is black, i1 has red 10, and more than 26 sizes would pass a
            // value over 255.
            g.Clear(Color.FromArgb(255, 10 * i, 0, 0));
          }

          bitmap.Save(Path.Combine(folder, "i" + i + ".png"));
        }
      }

      return folder;
    }

    public static string[] Files(string folder) => ProjectHelpers.GetImageFiles(folder).ToArray();
  }
}
