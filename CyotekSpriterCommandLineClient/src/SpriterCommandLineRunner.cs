using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.CLI;
using Cyotek.Spriter.ApplicationServices;
using Application = Cyotek.ApplicationServices.Windows.Forms.ServicesApplication;

namespace Cyotek.Spriter.CommandLineClient
{
  /// <summary>
  /// Provides support for executing commands from the console.
  /// </summary>
  internal class SpriterCommandLineRunner : ConsoleRunner
  {
    #region Static Methods

    private static int Main(string[] args)
    {
      Application.InstallNativeSearchDirectory();

      SpriterCommandLineRunner application = new SpriterCommandLineRunner(args);
      int exitCode;

      exitCode = application.Run();

      return exitCode;
    }

    #endregion

    #region Fields

    /// <summary>
    /// Static so DisplayErrors, which is static, can read the processor's errors.
    /// </summary>
    private static CommandLineProcessor _app;

    #endregion

    #region Constructors

    public SpriterCommandLineRunner(IEnumerable<string> args)
      : base(args)
    {
    }

    #endregion

    #region Instance Methods

    protected override int Main()
    {
      // NOTE: it might be possible to support portable settings here, but for now we're deliberately using the standard
      // registry provider so we don't have to copy registry settings anywhere
      Cyotek.SettingsKey.DefaultSettings = new RegistrySettingsKey();

      _app = new CommandLineProcessor();

      _app.LoadArguments(Cyotek.CommandLineTokenizer.DefaultArguments);

      if (_app.ParameterErrors.Count == 0)
      {
        // we're effectively a console application, so everything should be in fixed paths
        PluginManager.AddAssemblyPath(Application.StartupDirectory);
        EffectsManager.All.Load(Application.StartupDirectory);

        // Administrator mode is always used here; no other startup mode is chosen by this runner.
        Application.Initialize(StartupMode.Administrator, new SpriterAppSettings());
      }

      // Checked again rather than using else, so errors found while loading arguments skip
      // processing and are listed instead.
      if (_app.ParameterErrors.Count > 0)
      {
        DisplayErrors();
      }
      else if (_app.ShowHelp || (string.IsNullOrEmpty(_app.ImageFileName) && string.IsNullOrEmpty(_app.ProjectFileName)))
      {
        WriteHelp();
      }
      else
      {
        // Subscribe before Process so every file written during processing is echoed to the
        // console.
        _app.Project.ExportedFile += this.Project_ExportedFile;
        _app.Process();
        // Processing can add to ParameterErrors, so they are printed again after it runs.
        DisplayErrors();
      }

      // Ensure that any non-default settings are saved.
      Cyotek.Session.Save();

      // The processor's exit code is returned even when only help or errors were printed.
      return (int)_app.ExitCode;
    }

    private static void DisplayErrors()
    {
      foreach (string errorMessage in _app.ParameterErrors)
      {
        Console.WriteLine(errorMessage);
      }
    }

    private void Project_ExportedFile(object sender, ExportFileEventArgs e)
    {
      Console.WriteLine("Exported: {0}", e.FileName);
    }

    #endregion
  }
}
