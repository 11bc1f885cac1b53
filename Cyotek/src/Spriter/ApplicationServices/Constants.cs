/*
 * Named strings shared across the application: keys for views and icons, status-bar format
 * strings, and token display names paired with $(...) tokens. TokenHelpers.AddFileFields fills a
 * dictionary from one file name under keys built from a prefix. Those keys are the token names
 * without "$(" and ")": the prefix "ProjectImage" yields the ProjectImageFileName key that
 * $(ProjectImageFileName) names.
 */
using System.Collections.Generic;
using System.IO;

namespace Cyotek.Spriter.ApplicationServices
{
  /// <summary>
  /// ViewCommand looks views up by the value, not the member name, so FilesView finds the view
  /// keyed "FilesListProperties".
  /// </summary>
  public static class Constants
  {
    #region Constants

    public const string CommentsView = "CommentsView";

    public const string CssOptionsView = "CssOptionsView";

    public const string CssView = "CssView";

    public const string CustomFieldsView = "CustomFieldsView";

    public const string EffectIcon = "Effect";

    public const string EffectsView = "EffectsView";

    public const string ExtendedProjectIcon = "ExtendedProject";

    public const string FilesView = "FilesListProperties";

    public const string FoldersView = "FoldersView";

    public const string ImageIcon = "Image";

    public const string PreviewView = "PreviewView";

    public const string ProjectPropertiesView = "ProjectPropertiesView";

    public const string ResourceImageIcon = "ResourceImage";

    public const string SourceImageIcon = "SourceImage";

    public const string SpriteView = "SpriteView";

    #endregion
  }

  /// <summary>
  /// The names of the status bar labels that the toolbar setup adds.
  /// </summary>
  public static class CommandConstants
  {
    #region Constants

    /// <summary>
    /// These are composite format strings: string.Format(SpriteLayoutStatus, 64, 128) gives "Sprite
    /// Size: 64 x 128".
    /// </summary>
    public const string FileSelectedImageStatus = "Image Size: {0} x {1}";

    public const string SpriteImageCountStatus = "Next Export: {0}";

    public const string SpriteLayoutStatus = "Sprite Size: {0} x {1}";

    #endregion
  }

  /// <summary>
  /// Several tokens repeat. BinDirectoryField, BinReleaseDirectoryField, InstallationDirectoryField
  /// and InstallationPathField are all $(InstallationDirectory), and PathField and
  /// PathNameExtensionField are both $(Path), so a value supplied for one token serves every member
  /// that shares it.
  /// </summary>
  public static class TokenHelpers
  {
    #region Constants

    public const string BinDebugDirectory = "Bin Debug Directory";

    public const string BinDirectory = "Bin Directory";

    public const string BinDirectoryField = "$(InstallationDirectory)";

    public const string BinReleaseDirectory = "Bin Release Directory";

    public const string BinReleaseDirectoryField = "$(InstallationDirectory)";

    public const string CommonSettingsDirectory = "Common Settings Directory";

    /// <summary>
    /// This is the key AddFileFields builds for a file's folder under the prefix "Path", since that
    /// prefix plus "Path" gives "PathPath".
    /// </summary>
    public const string DirectoryPathField = "$(PathPath)";

    public const string InstallationDirectory = "Installation Directory";

    public const string InstallationDirectoryField = "$(InstallationDirectory)";

    public const string InstallationPathField = "$(InstallationDirectory)";

    public const string PathExtensionField = "$(PathExtension)";

    public const string PathField = "$(Path)";

    public const string PathFileNameField = "$(PathFileName)";

    public const string PathNameExtensionField = "$(Path)";

    public const string PathRootField = "$(PathRoot)";

    public const string ProjectControl = "Project";

    public const string ProjectControlExtension = "Project Extension";

    public const string ProjectControlRoot = "Project Root";

    public const string ProjectCss = "CSS";

    public const string ProjectCssExtension = "CSS Extension";

    public const string ProjectCssExtensionField = "$(ProjectCssExtension)";

    public const string ProjectCssFileName = "CSS File Name";

    public const string ProjectCssPath = "CSS Directory";

    public const string ProjectCssPathField = "$(ProjectCssPath)";

    public const string ProjectDirectory = "Project Directory";

    public const string ProjectHtml = "HTML";

    public const string ProjectHtmlExtension = "HTML Extension";

    public const string ProjectHtmlExtensionField = "$(ProjectHtmlExtension)";

    public const string ProjectHtmlField = "$(ProjectHtml)";

    public const string ProjectHtmlFileName = "HTML File Name";

    public const string ProjectHtmlFileNameField = "$(ProjectHtmlFileName)";

    public const string ProjectHtmlPath = "HTML Directory";

    public const string ProjectHtmlPathField = "$(ProjectHtmlPath)";

    public const string ProjectImage = "Image";

    public const string ProjectImageExtension = "Image Extension";

    public const string ProjectImageExtensionField = "$(ProjectImageExtension)";

    public const string ProjectImageField = "$(ProjectImage)";

    public const string ProjectImageFileName = "Image File Name";

    public const string ProjectImageFileNameField = "$(ProjectImageFileName)";

    public const string ProjectImagePath = "Image Directory";

    public const string ProjectImagePathField = "$(ProjectImagePath)";

    public const string SettingsDirectory = "Settings Directory";

    public const string SettingsDirectoryField = "$(SettingsDirectory)";

    #endregion

    #region Methods

    /// <summary>
    /// Adds the full name as prefix, and prefix + FileName, Extension, Path (the folder) and Root.
    /// </summary>
    public static void AddFileFields(IDictionary<string, string> fields, string fileName, string prefix)
    {
      // A null or empty name sets all five keys to null, because the Path methods return null for
      // null. A relative name is first made absolute against the current directory.
      string fullName = string.IsNullOrEmpty(fileName) ? null : Path.GetFullPath(fileName);

      // The indexer overwrites existing keys, so a second call with the same prefix replaces the
      // first file's values.
      fields[prefix] = fullName;
      fields[prefix + "FileName"] = Path.GetFileName(fullName);
      fields[prefix + "Extension"] = Path.GetExtension(fullName);
      // With prefix "ProjectImage" and a full name ending in "out\sprite.png",
      // ProjectImageFileName is "sprite.png", ProjectImageExtension is ".png", ProjectImagePath is
      // the out folder and ProjectImageRoot is its drive or share root.
      fields[prefix + "Path"] = Path.GetDirectoryName(fullName);
      fields[prefix + "Root"] = Path.GetPathRoot(fullName);
    }

    #endregion
  }
}
