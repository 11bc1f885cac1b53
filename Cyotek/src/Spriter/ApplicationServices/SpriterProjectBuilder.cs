/*
 * Writes a laid-out project to disk: a PNG sheet drawn from the current layout, plus CSS and HTML
 * merged from templates once per image. It does not lay out on its own, so the project's
 * UpdateLayout must already have run. Every written file is announced through the project's
 * ExportedFile event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Cyotek.Spriter.ApplicationServices
{
  public class SpriterProjectBuilder : IDisposable
  {
    #region Constants

    private const string LeftDelimiter = "${";

    private const string RightDelimiter = "}";

    #endregion

    #region Fields

    private readonly SpriterProject _project;

    #endregion

    #region Constructors

    public SpriterProjectBuilder(SpriterProject project)
    {
      _project = project;
    }

    #endregion

    #region Methods

    public void ApplyEffects()
    {
      _project.ClearImages();
      _project.UpdateLayout();
    }

    public Bitmap CreateSheet()
    {
      // A Bitmap cannot have a zero width or height, so an empty project still yields a 1 x 1
      // sheet. The caller disposes the result.
      Bitmap sheet = new Bitmap(Math.Max(1, _project.CanvasSize.Width), Math.Max(1, _project.CanvasSize.Height));

      using (Graphics g = Graphics.FromImage(sheet))
      {
        foreach (SpriteImage image in _project.AllImages.Where(i => i.Image != null))
        {
          g.DrawImage(image.Image, new Rectangle(image.Location, image.Size));
        }
      }

      return sheet;
    }

    public void Dispose() { }

    public void Export()
    {
      // The sheet is written first, then the CSS, then the HTML; a null or empty CSS or HTML name
      // skips only that file.
      this.ExportSprite();
      this.Write(_project.ExportOptions.CssFileName, this.GetCss());
      this.Write(_project.ExportOptions.HtmlFileName, this.GetHtml());
    }

    public void ExportSprite()
    {
      string fileName = this.Resolve(_project.ExportOptions.ImageFileName);

      using (Bitmap sheet = this.CreateSheet())
      {
        // The sheet is always saved as PNG, whatever extension the name has.
        sheet.Save(fileName, ImageFormat.Png);
      }

      _project.OnExportedFile(fileName);
    }

    public string GetCss() => this.Merge(_project.ExportOptions.CssTemplate);

    /// <summary>
    /// The stylesheet link uses only the CSS file name, so the page expects the CSS beside it.
    /// </summary>
    public string GetHtml() => "<!DOCTYPE html>\n<html>\n<head>\n<link rel=\"stylesheet\" href=\"" + Path.GetFileName(_project.ExportOptions.CssFileName) + "\">\n</head>\n<body>\n" + this.Merge(_project.ExportOptions.HtmlTemplate) + "</body>\n</html>\n";

    /// <summary>
    /// Merges the template once per image with its name, location and size and the custom fields.
    /// </summary>
    private string Merge(string template)
    {
      // The built-in keys are set after the custom fields are copied, so a custom field named "x"
      // or "name" is overridden. The image key holds only the sheet's file name, and an empty
      // project yields an empty string.
      return string.Concat(_project.AllImages.Select(image => StringExtensions.MailMerge(template, new Dictionary<string, string>(_project.CustomFields)
      {
        ["name"] = image.Name,
        ["x"] = image.Location.X.ToString(),
        ["y"] = image.Location.Y.ToString(),
        ["width"] = image.Size.Width.ToString(),
        ["height"] = image.Size.Height.ToString(),
        ["image"] = Path.GetFileName(_project.ExportOptions.ImageFileName)
      }, LeftDelimiter, RightDelimiter) + "\n"));
    }

    /// <summary>
    /// A relative name is taken beside the project file, or in the current folder if untitled.
    /// </summary>
    private string Resolve(string fileName) => Path.GetFullPath(string.IsNullOrEmpty(_project.FileName) ? fileName : Path.Combine(Path.GetDirectoryName(_project.FileName), fileName));

    private void Write(string fileName, string text)
    {
      if (!string.IsNullOrEmpty(fileName))
      {
        fileName = this.Resolve(fileName);
        File.WriteAllText(fileName, text);
        _project.OnExportedFile(fileName);
      }
    }

    #endregion
  }
}
