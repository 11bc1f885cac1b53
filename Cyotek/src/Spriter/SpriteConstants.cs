/*
 * Holds a single read-only static property that always returns the integer two.
 */
namespace Cyotek.Spriter
{
  #region using Directives


  #endregion

  internal static class SpriteConstants
  {

    #region Static Properties

    public static int BaseValue
    {
      get { return 2; }
    }

    #endregion

  }

}
