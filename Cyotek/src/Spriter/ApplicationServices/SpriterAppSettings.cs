using System.Drawing;
using System.Drawing.Drawing2D;
using Cyotek.ApplicationServices;

namespace Cyotek.Spriter.ApplicationServices
{
  /// <summary>
  /// The display values, read under the names the Display options page saves them by.
  /// </summary>
  public class SpriterAppSettings : ApplicationSettings
  {
    #region Properties

    public Color HighlightColor => this.GetValue(StringLookup.eb(28408), Color.Orange);

    public InterpolationMode InterpolationMode => this.GetValue(StringLookup.eb(26964), InterpolationMode.NearestNeighbor);

    public Color SelectionColor => this.GetValue(StringLookup.eb(28377), Color.RoyalBlue);

    public int SelectionWidth => this.GetValue(StringLookup.eb(26938), 2);

    #endregion
  }
}
