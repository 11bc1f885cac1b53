/*
 * Helpers for filling projects: AddImages wraps file names in SpriteImage entries, GetImageFiles
 * finds a folder's images, and IsProjectFile recognises project files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.Spriter.Resources;

namespace Cyotek.Spriter.ApplicationServices
{
  public static class ProjectHelpers
  {
    #region Fields

    private static readonly string[] _imageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };

    #endregion

    #region Methods

    public static void AddImages(SpriterProject project, IEnumerable<string> fileNames) => project.Images.AddRange(fileNames.Select(fileName => new SpriteImage(fileName)));

    public static void CheckForErrors(SpriterProject project)
    {
      // Lists every project image whose file is gone and shows them all in one warning titled with
      // the project file name; nothing is removed.
      string[] missing = project.Images.Select(image => image.FileName).Where(fileName => !File.Exists(fileName)).ToArray();

      if (missing.Length != 0)
      {
        MessageBox.Show("These image files could not be found:" + Environment.NewLine + string.Join(Environment.NewLine, missing), Path.GetFileName(project.FileName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    /// <summary>
    /// Only the folder's top level is searched, extensions match in any case, and the results are
    /// sorted by full name.
    /// </summary>
    public static IEnumerable<string> GetImageFiles(string folder) => Directory.GetFiles(folder).Where(fileName => _imageExtensions.Contains(Path.GetExtension(fileName).ToLowerInvariant())).OrderBy(fileName => fileName);

    /// <summary>
    /// Returns true for a ".sprj" extension in any case.
    /// </summary>
    public static bool IsProjectFile(string fileName) => string.Equals(Path.GetExtension(fileName), SpriterStrings.Dot + SpriterStrings.Extension, StringComparison.OrdinalIgnoreCase);

    #endregion
  }
}
