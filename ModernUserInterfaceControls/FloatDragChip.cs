/*
 * Draws a small captioned chip that follows the cursor during a drag. Setting Caption measures the
 * text and sizes the form to it. ShowAt then places the chip at the cursor plus a fixed offset. It
 * shows the form only on the first call, and later calls only move it, above other windows,
 * without activating it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GUILib;

/// Small topmost, mouse-transparent chip that carries the dragged tab's name beside the cursor.
public class FloatDragChip : Form {
	/// Pixel offset of the chip from the cursor.
	public static readonly Size CursorOffset = new Size(16, 20);
	/// <summary>
	/// Passing this as the insert-after handle keeps the chip above non-topmost windows on every
	/// move.
	/// </summary>
	static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
	const int WS_EX_TOPMOST = 0x00000008;
	const int WS_EX_TRANSPARENT = 0x00000020;
	const int WS_EX_TOOLWINDOW = 0x00000080;
	const int WS_EX_NOACTIVATE = 0x08000000;
	const uint SWP_NOSIZE = 0x0001;
	const uint SWP_NOACTIVATE = 0x0010;
	/// <summary>
	/// Added on each side, so a caption measured at 60 by 17 pixels gives a chip of 80 by 25.
	/// </summary>
	static readonly Size TextPadding = new Size(10, 4);
	readonly Font _captionFont = new Font("Segoe UI Semibold", 9.75f, FontStyle.Bold);
	string _caption = string.Empty;

	[DllImport("user32.dll")]
	static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

	public FloatDragChip() {
		this.FormBorderStyle = FormBorderStyle.None;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.Manual;
		this.TopMost = true;
		this.Opacity = 0.9;
		BackColor = ModernColors.Blue;
		DoubleBuffered = true;
	}

	/// Setting this resizes the chip to its name and repaints.
	public string Caption {
		get { return _caption; }
		set {
			_caption = value ?? string.Empty;
			// The chip's size comes only from this setter, because ShowAt passes SWP_NOSIZE and
			// never resizes.
			Size = SizeFor(_caption, _captionFont);
			Invalidate();
		}
	}

	public static Point LocationFor(Point cursor) {
		// A cursor at (100, 200) puts the chip's top-left at (116, 220), off the pointer's tip.
		return cursor + CursorOffset;
	}

	public static Size SizeFor(string caption, Font font) {
		Size text = TextRenderer.MeasureText(caption ?? string.Empty, font);
		return new Size(text.Width + 2 * TextPadding.Width, text.Height + 2 * TextPadding.Height);
	}

	/// Shows the chip at the cursor location. After the first show the chip only moves, without being activated.
	public void ShowAt(Point cursor) {
		var location = LocationFor(cursor);
		if (!Visible) {
			Location = location;
			Show();
		}
		SetWindowPos(Handle, HWND_TOPMOST, location.X, location.Y, 0, 0, SWP_NOSIZE | SWP_NOACTIVATE);
	}

	protected override bool ShowWithoutActivation {
		get { return true; }
	}

	protected override CreateParams CreateParams {
		get {
			CreateParams createParams = base.CreateParams;
			// WS_EX_TRANSPARENT lets mouse input fall through to windows beneath, and
			// WS_EX_NOACTIVATE keeps focus where it was.
			createParams.ExStyle |= WS_EX_TOPMOST | WS_EX_TRANSPARENT | WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE;
			return createParams;
		}
	}

	protected override void OnPaint(PaintEventArgs e) {
		e.Graphics.Clear(ModernColors.Blue);
		TextRenderer.DrawText(e.Graphics, _caption, _captionFont, ClientRectangle, Color.White,
			TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
	}

	protected override void Dispose(bool disposing) {
		if (disposing) {
			// The form created this font, so it disposes of it here, before the base cleanup.
			_captionFont.Dispose();
		}
		base.Dispose(disposing);
	}
}
