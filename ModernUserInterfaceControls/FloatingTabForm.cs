using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// Top-level window that hosts one detached tab page.
public class FloatingTabForm : Form {
	const int DWMWA_TRANSITIONS_FORCEDISABLED = 3;
	const int DWMWA_EXTENDED_FRAME_BOUNDS = 9;
	const int WM_MOVING = 0x0216;
	const int WM_ENTERSIZEMOVE = 0x0231;
	const int WM_EXITSIZEMOVE = 0x0232;

	[StructLayout(LayoutKind.Sequential)]
	struct RECT {
		public int Left, Top, Right, Bottom;
	}
	[DllImport("dwmapi.dll")]
	static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);
	[DllImport("dwmapi.dll")]
	static extern int DwmGetWindowAttribute(IntPtr hwnd, int attribute, out RECT value, int size);

	public FloatingTabForm(TabPage page, Form owner) {
		Page = page;
		_owner = owner;
		Text = string.Concat(page.Text.Trim(), " - ", Application.ProductName);
		if (owner != null && owner.Icon != null) {
			_icon = (Icon)owner.Icon.Clone();
			Icon = _icon;
		}
		ShowInTaskbar = true;
		KeyPreview = true;
		StartPosition = FormStartPosition.Manual;
		BackColor = Color.White;
		Padding = new Padding(4);
		MinimumSize = new Size(200, 120);
		_pageHost = new HeaderlessTabControl { Dock = DockStyle.Fill };
		Controls.Add(_pageHost);
	}

	public TabPage Page { get; }
	public Form MainWindow {
		get { return _owner; }
	}

	public event EventHandler TitleBarDragging;
	public event EventHandler TitleBarDropped;
	public Rectangle BoundsBeforeDrag { get; private set; }
	public Size SizeForClientSize(Size clientSize) {
		return SizeFromClientSize(clientSize);
	}

	public Func<Keys, bool> CommandKeyHandler { get; set; }
	public void AttachPage() {
		if (!_pageHost.TabPages.Contains(Page)) {
			// Under Mono a page added to a host without a window keeps its window where it was and
			// stays blank here, so the host's window is made first.
			_ = _pageHost.Handle;
			_pageHost.TabPages.Add(Page);
		}
	}

	public void ReleasePage() {
		// Under Mono, when the page that holds the focus goes, the focus moves to the host while it
		// still reads the removed page's index, so the host takes the focus first.
		ActiveControl = _pageHost;
		_pageHost.TabPages.Remove(Page);
	}

	/// Sizes the window so that its visible frame matches the given rectangle, by adding the compositor's invisible border.
	public void SetVisibleBounds(Rectangle visibleBounds) {
		// Falls back to the owner's borders when this window has none to measure, for example
		// before it is shown; both give Padding.Empty when unknown.
		Padding borders = InvisibleBorders(this);
		if (borders == Padding.Empty && _owner != null) {
			borders = InvisibleBorders(_owner);
		}
		// With a left border of 7, a visible left edge of 100 gives window bounds starting at 93.
		Bounds = Rectangle.FromLTRB(visibleBounds.Left - borders.Left,
			visibleBounds.Top - borders.Top,
			visibleBounds.Right + borders.Right,
			visibleBounds.Bottom + borders.Bottom);
	}

	protected override void Dispose(bool disposing) {
		// The icon is a clone owned by this form, disposed after the base has released the window.
		base.Dispose(disposing);
		if (disposing && _icon != null) {
			_icon.Dispose();
		}
	}

	protected override void OnHandleCreated(EventArgs e) {
		base.OnHandleCreated(e);
		int disabled = 1;
		// Turns off the compositor's open and close animations for this window.
		DwmSetWindowAttribute(Handle, DWMWA_TRANSITIONS_FORCEDISABLED, ref disabled, sizeof(int));
	}

	protected override void WndProc(ref Message m) {
		// Recorded before base handling so BoundsBeforeDrag holds the position the drag started
		// from.
		if (m.Msg == WM_ENTERSIZEMOVE) {
			_dragged = false;
			BoundsBeforeDrag = Bounds;
		}
		base.WndProc(ref m);
		if (m.Msg == WM_MOVING) {
			_dragged = true;
			var handler = TitleBarDragging;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		} else if (m.Msg == WM_EXITSIZEMOVE && _dragged) {
			_dragged = false;
			var handler = TitleBarDropped;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
	}

	protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
		// Base command keys such as menu shortcuts win; only unhandled keys go to
		// CommandKeyHandler.
		if (base.ProcessCmdKey(ref msg, keyData)) {
			return true;
		}
		return CommandKeyHandler != null && CommandKeyHandler(keyData);
	}

	readonly HeaderlessTabControl _pageHost;
	readonly Form _owner;
	bool _dragged;
	readonly Icon _icon;

	static Padding InvisibleBorders(Form form) {
		// Extended frame bounds are only compared for a shown window in normal state; otherwise no
		// border is assumed.
		if (!form.IsHandleCreated || !form.Visible || form.WindowState != FormWindowState.Normal) {
			return Padding.Empty;
		}
		RECT visible;
		if (DwmGetWindowAttribute(form.Handle, DWMWA_EXTENDED_FRAME_BOUNDS, out visible,
				Marshal.SizeOf(typeof(RECT))) != 0) {
			return Padding.Empty;
		}
		Rectangle bounds = form.Bounds;
		// Clamped to zero so a frame that reaches past the window bounds never shrinks the window.
		return new Padding(
			Math.Max(0, visible.Left - bounds.Left),
			Math.Max(0, visible.Top - bounds.Top),
			Math.Max(0, bounds.Right - visible.Right),
			Math.Max(0, bounds.Bottom - visible.Bottom));
	}
}
