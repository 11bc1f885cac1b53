using Cyotek.ApplicationServices;
using Cyotek.Spriter.ApplicationServices;

namespace Cyotek.Spriter.Ui
{
  /// <summary>
  /// What the commands and views need of the main window.
  /// </summary>
  public interface ISpriterApplication
  {
    #region Properties

    SpriterProject Project { get; set; }

    SpriterProjectBuilder ProjectBuilder { get; set; }

    EffectCollection SelectedEffects { get; }

    SpriteImageCollection SelectedImages { get; }

    TempFileCollection TemporaryFiles { get; }

    #endregion
  }
}
