/*
 * Runs a sprite export from command-line arguments without the UI. LoadArguments sorts each
 * argument into a help switch, a project file or an input, keeps the last input as the sheet to
 * write, and records each problem in ParameterErrors. Process then loads the project, adds the
 * inputs and exports through SpriterProjectBuilder. Process reads the names LoadArguments stored,
 * so LoadArguments must run first, and Process itself does not look at ParameterErrors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyotek.Spriter.Resources;

namespace Cyotek.Spriter.ApplicationServices
{
  public enum ExitCode
  {
    Success,
    Error
  }

  /// <summary>
  /// Reads a project file, image files or folders, and last the sheet image to write; --help, -h
  /// and -? ask for the usage.
  /// </summary>
  public class CommandLineProcessor
  {
    #region Fields

    private readonly List<string> _inputs = new List<string>();

    #endregion

    #region Properties

    public ExitCode ExitCode { get; private set; }

    public string ImageFileName { get; private set; }

    public List<string> ParameterErrors { get; } = new List<string>();

    public SpriterProject Project { get; } = new SpriterProject();

    public string ProjectFileName { get; private set; }

    public bool ShowHelp { get; private set; }

    #endregion

    #region Methods

    public void LoadArguments(string[] args)
    {
      foreach (string arg in args)
      {
        // Any argument with a leading dash is a switch. All leading dashes are trimmed, so
        // "--help", "-h" and "-?" each ask for help, and a help switch records no error.
        if (arg.StartsWith("-"))
        {
          if (new[] { "help", "h", "?" }.Contains(arg.TrimStart('-')))
          {
            this.ShowHelp = true;
          }
          else
          {
            this.ParameterErrors.Add("Unknown switch: " + arg);
          }
        }
        else if (ProjectHelpers.IsProjectFile(arg))
        {
          // A later project argument replaces an earlier one.
          this.ProjectFileName = arg;
        }
        else
        {
          _inputs.Add(arg);
        }
      }

      // For "a.png icons out.png" the inputs become a.png and icons, and ImageFileName becomes
      // out.png; a single input becomes the output with nothing left to add.
      if (_inputs.Count != 0)
      {
        this.ImageFileName = _inputs.Last();
        _inputs.RemoveAt(_inputs.Count - 1);
      }

      // The output name is left out of the existence check because it is written, not read.
      foreach (string fileName in _inputs.Concat(new[] { this.ProjectFileName }).Where(f => f != null && !File.Exists(f) && !Directory.Exists(f)))
      {
        this.ParameterErrors.Add("File not found: " + fileName);
      }

      if (this.ParameterErrors.Count != 0)
      {
        this.ExitCode = ExitCode.Error;
      }
    }

    /// <summary>
    /// Exports the project and the images; without a project, the CSS goes beside the sheet.
    /// </summary>
    public void Process()
    {
      try
      {
        if (this.ProjectFileName != null)
        {
          this.Project.Load(this.ProjectFileName);
        }

        // A folder input adds its image files once, in name order; it is not watched.
        ProjectHelpers.AddImages(this.Project, _inputs.SelectMany(name => Directory.Exists(name) ? ProjectHelpers.GetImageFiles(name) : new[] { name }));

        if (!string.IsNullOrEmpty(this.ImageFileName))
        {
          this.Project.ExportOptions.ImageFileName = Path.GetFullPath(this.ImageFileName);

          // With a project file, that project's own CSS and HTML names stay, and only the sheet
          // name is overridden.
          if (this.ProjectFileName == null)
          {
            this.Project.ExportOptions.CssFileName = Path.ChangeExtension(this.Project.ExportOptions.ImageFileName, ".css");
            this.Project.ExportOptions.HtmlFileName = null;
          }
        }

        new SpriterProjectBuilder(this.Project).Export();
      }
      catch (Exception ex)
      {
        // Failures while loading, reading images or writing become a message in ParameterErrors
        // and an Error exit code instead of propagating.
        this.ParameterErrors.Add(ex.Message);
        this.ExitCode = ExitCode.Error;
      }
    }

    #endregion
  }
}
