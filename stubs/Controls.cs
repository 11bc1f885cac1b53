// Stand-in for the maker's Windows Forms controls: ImageBox, ImageComboBox, SplitContainer and
// the grid colour schemes.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
  public enum ImageBoxGridScale
  {
    None,
    Small,
    Medium,
    Large
  }

  // A scrolling control that draws a checker grid of two colours, then its image.
  public class ImageBox : ScrollableControl
  {
    private Image _image;

    private bool _updating;

    public ImageBox()
    {
      this.DoubleBuffered = true;
      this.ResizeRedraw = true;
      this.AutoScroll = true;
    }

    public Color GridColor { get; set; } = Color.Gainsboro;

    public Color GridColorAlternate { get; set; } = Color.White;

    public ImageBoxGridScale GridScale { get; set; } = ImageBoxGridScale.Small;

    public Image Image
    {
      get { return _image; }
      set
      {
        _image = value;
        this.AutoScrollMinSize = value?.Size ?? Size.Empty;
        this.Invalidate();
      }
    }

    public InterpolationMode InterpolationMode { get; set; } = InterpolationMode.Default;

    public void BeginUpdate() => _updating = true;

    public void EndUpdate()
    {
      _updating = false;
      this.Invalidate();
    }

    // Draws the grid, then the image at the scroll position; Paint handlers draw over it in image
    // coordinates.
    protected override void OnPaint(PaintEventArgs e)
    {
      int cell = this.GridScale == ImageBoxGridScale.None ? 0 : 4 << (int)this.GridScale;

      if (!_updating)
      {
        e.Graphics.Clear(cell == 0 ? this.BackColor : this.GridColorAlternate);

        using (Brush brush = new SolidBrush(this.GridColor))
        {
          for (int x = 0; cell != 0 && x < this.ClientSize.Width; x += cell)
          {
            for (int y = (x / cell) % 2 * cell; y < this.ClientSize.Height; y += cell * 2)
            {
              e.Graphics.FillRectangle(brush, x, y, cell, cell);
            }
          }
        }

        e.Graphics.TranslateTransform(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
        e.Graphics.InterpolationMode = this.InterpolationMode;

        if (_image != null)
        {
          e.Graphics.DrawImage(_image, 0, 0, _image.Width, _image.Height);
        }

        base.OnPaint(e);
      }
    }
  }

  public class ImageComboItem
  {
    public ImageComboItem(string text)
    {
      this.Text = text;
    }

    public string Key { get; set; }

    public object Tag { get; set; }

    public string Text { get; }

    public override string ToString() => this.Text;
  }

  public class ImageComboBox : ComboBox
  {
    public ImageComboItem FindItemByKey(string key) => this.Items.Cast<ImageComboItem>().FirstOrDefault(i => i.Key == key);

    public ImageComboItem FindItemByTag(object tag) => this.Items.Cast<ImageComboItem>().FirstOrDefault(i => Equals(i.Tag, tag));

    public void PopulateFromEnum(Type type)
    {
      this.Items.Clear();

      foreach (object value in Enum.GetValues(type))
      {
        this.Items.Add(new ImageComboItem(value.ToString()) { Key = value.ToString(), Tag = value });
      }
    }
  }

  public class SplitContainer : System.Windows.Forms.SplitContainer
  {
    public FixedPanel TogglePanel { get; set; }
  }

  public class GridScheme
  {
    public GridScheme(string name, Color color1, Color color2)
    {
      this.Name = name;
      this.Color1 = color1;
      this.Color2 = color2;
    }

    public Color Color1 { get; }

    public Color Color2 { get; }

    public string Name { get; }
  }

  public class GridSchemeCollection : KeyedCollection<string, GridScheme>
  {
    public static GridSchemeCollection Default { get; } = new GridSchemeCollection
    {
      new GridScheme("White", Color.White, Color.Gainsboro),
      new GridScheme("Dark", Color.DimGray, Color.Gray)
    };

    protected override string GetKeyForItem(GridScheme item) => item.Name;
  }
}
