/*
 * Effects are pluggable bitmap filters. An Effect stores only an Amount and the full type name of
 * its IEffectDefinition, and it looks the definition up in EffectsManager.All each time Definition
 * is read.
 */
using System;
using System.Drawing;
using System.Linq;
using Cyotek.Collections;

namespace Cyotek.Spriter.ApplicationServices
{
  public interface IEffectDefinition
  {
    string Name { get; }

    Image SmallImage { get; }

    void Apply(Bitmap bitmap, Effect effect);
  }

  public static class EffectsManager
  {
    public static PluginManager<IEffectDefinition> All { get; } = new PluginManager<IEffectDefinition>();
  }

  public class Effect
  {
    public int Amount { get; set; } = 50;

    /// <summary>
    /// This is null when no registered definition has that type name; ToString then falls back to
    /// the stored name.
    /// </summary>
    public IEffectDefinition Definition => EffectsManager.All.FirstOrDefault(d => d.GetType().FullName == this.DefinitionType);

    public string DefinitionType { get; set; }

    public override string ToString() => this.Definition?.Name ?? this.DefinitionType;
  }

  public class EffectCollection : ObservableCollection<Effect> { }

  public class EffectExceptionEventArgs : EventArgs
  {
    public EffectExceptionEventArgs(Exception exception)
    {
      this.Exception = exception;
    }

    public Exception Exception { get; }

    public bool ExceptionHandled { get; set; }
  }

  /// <summary>
  /// The built-in effect: scales each pixel's alpha to Amount percent.
  /// </summary>
  public class OpacityEffectDefinition : IEffectDefinition
  {
    public string Name => "Opacity";

    public Image SmallImage => null;

    public void Apply(Bitmap bitmap, Effect effect)
    {
      for (int x = 0; x < bitmap.Width; x++)
      {
        for (int y = 0; y < bitmap.Height; y++)
        {
          Color color = bitmap.GetPixel(x, y);

          // Alpha 200 at Amount 50 becomes 100, and integer division truncates. An Amount above
          // 100 can push alpha past 255, which makes Color.FromArgb throw.
          bitmap.SetPixel(x, y, Color.FromArgb(color.A * effect.Amount / 100, color));
        }
      }
    }
  }
}
