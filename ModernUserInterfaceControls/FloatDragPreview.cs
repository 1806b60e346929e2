/*
 * Paints a see-through outline of a floated window: a blue title strip carrying the caption, a
 * pale fill, and a blue border. ShowAt places it on a given rectangle and shows it without
 * activation. Window styles keep it out of the focus and mouse path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GUILib;

/// Translucent, undecorated, topmost, mouse-transparent preview that shows where a floated window would land.
public class FloatDragPreview : Form {
	const int WS_EX_TOPMOST = 0x00000008;
	const int WS_EX_TRANSPARENT = 0x00000020;
	const int WS_EX_TOOLWINDOW = 0x00000080;
	const int WS_EX_NOACTIVATE = 0x08000000;
	const int TitleBarHeight = 32;
	const int BorderWidth = 3;
	static readonly Color FillColor = Color.FromArgb(225, 234, 248);
	readonly Font _captionFont = new Font("Segoe UI Semibold", 11.25f, FontStyle.Bold);
	string _caption = string.Empty;

	public FloatDragPreview() {
		this.FormBorderStyle = FormBorderStyle.None;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.Manual;
		this.TopMost = true;
		this.Opacity = 0.6;
		BackColor = FillColor;
		DoubleBuffered = true;
	}

	public string Caption {
		get { return _caption; }
		set {
			_caption = value ?? string.Empty;
			Invalidate();
		}
	}

	public void ShowAt(Rectangle bounds) {
		// Bounds are set before the first Show, so the window first appears on the target
		// rectangle and not at a default spot.
		Bounds = bounds;
		if (!Visible) {
			Show();
		}
	}

	protected override bool ShowWithoutActivation {
		get { return true; }
	}

	protected override CreateParams CreateParams {
		get {
			CreateParams createParams = base.CreateParams;
			createParams.ExStyle |= WS_EX_TOPMOST | WS_EX_TRANSPARENT | WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE;
			return createParams;
		}
	}

	protected override void OnPaint(PaintEventArgs e) {
		Graphics g = e.Graphics;
		g.Clear(FillColor);
		// The strip is 32 pixels tall, cut to the client height when the window is shorter.
		Rectangle titleBar = new Rectangle(0, 0, ClientSize.Width, Math.Min(TitleBarHeight, ClientSize.Height));
		using (SolidBrush titleBrush = new SolidBrush(ModernColors.Blue)) {
			g.FillRectangle(titleBrush, titleBar);
		}
		// Insets the caption 10 pixels on both sides, and EndEllipsis trims a long caption rather
		// than wrapping it.
		Rectangle captionBounds = Rectangle.Inflate(titleBar, -10, 0);
		TextRenderer.DrawText(g, _caption, _captionFont, captionBounds, Color.White,
			TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		using (Pen border = new Pen(ModernColors.Blue, BorderWidth)) {
			// The pen is centred on the line, so a 300 by 200 client gets a rectangle from (1, 1),
			// 297 by 197, keeping the stroke inside the window.
			int inset = BorderWidth / 2;
			g.DrawRectangle(border, inset, inset, ClientSize.Width - BorderWidth, ClientSize.Height - BorderWidth);
		}
	}

	protected override void Dispose(bool disposing) {
		if (disposing) {
			_captionFont.Dispose();
		}
		base.Dispose(disposing);
	}
}
