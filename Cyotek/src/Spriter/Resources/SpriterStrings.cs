/*
 * Project file strings: Dot plus Extension gives ".sprj", the extension that IsProjectFile checks
 * for.
 */
namespace Cyotek.Spriter.Resources
{
  public static class SpriterStrings
  {
    #region Constants

    public const string Dot = ".";

    public const string Extension = "sprj";

    public const string Filter = "Sprite Projects (*.sprj)|*.sprj|All Files (*.*)|*.*";

    #endregion
  }
}
