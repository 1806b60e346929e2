/*
 * A single-line text editor control that keeps its own string, caret index and anchor index and
 * paints everything itself. Edits flow through ReplaceSelection or the Text setter. Both sanitize
 * input (line breaks become spaces, casing is applied, length is cut to MaxLength), push an undo
 * snapshot, mark the offset cache dirty, call EnsureCaretVisible and Invalidate, and then raise
 * TextChanged. Painting, hit-testing and caret placement all read the cached pixel offsets, so
 * that cache must be marked dirty whenever the displayed string or the font changes. A Win32 caret
 * exists only while the control is focused and is repositioned at the end of each paint. Mouse
 * drags set a selecting flag, and a timer steps the caret while the pointer sits in a padding
 * gutter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Single-line text box drawn entirely by the control itself so it keeps a flat look
/// (no native 3D frame), with modern border/hover/focus styling.
/// Caret, selection, clipboard, undo, word-jumps and horizontal scrolling are handled here.
/// The member surface is intentionally close to the standard <c>TextBox</c>.
/// </summary>
[DefaultEvent("TextChanged")]
[DefaultProperty("Text")]
public class ModernTextBox : Control
{
    // -- modern appearance ------------------------------------------------

    [Category("Modern Appearance")]
    public Color BorderColor { get; set; } = Color.FromArgb(180, 180, 180);

    [Category("Modern Appearance")]
    public Color HoverBorderColor { get; set; } = Color.FromArgb(140, 140, 140);

    [Category("Modern Appearance")]
    public Color FocusBorderColor { get; set; } = Color.FromArgb(0, 120, 215);

    [Category("Modern Appearance")]
    public Color DisabledBorderColor { get; set; } = Color.FromArgb(205, 205, 205);

    [Category("Modern Appearance")]
    public Color ReadOnlyBorderColor { get; set; } = Color.FromArgb(205, 205, 205);

    [Category("Modern Appearance")]
    public Color HoverBackColor { get; set; } = Color.FromArgb(250, 250, 250);

    [Category("Modern Appearance")]
    public Color FocusBackColor { get; set; } = Color.White;

    [Category("Modern Appearance")]
    public Color DisabledBackColor { get; set; } = Color.FromArgb(240, 240, 240);

    [Category("Modern Appearance")]
    public Color ReadOnlyBackColor { get; set; } = Color.FromArgb(246, 246, 246);

    [Category("Modern Appearance")]
    public Color DisabledForeColor { get; set; } = Color.FromArgb(150, 150, 150);

    /// <summary>
    /// Highlight painted behind selected text while the control has focus.
    /// </summary>
    [Category("Modern Appearance")]
    public Color SelectionBackColor { get; set; } = Color.FromArgb(0, 120, 215);

    /// <summary>
    /// Text colour over the focused selection.
    /// </summary>
    [Category("Modern Appearance")]
    public Color SelectionForeColor { get; set; } = Color.White;

    /// <summary>Selection colour used while the control does not have focus.</summary>
    [Category("Modern Appearance")]
    [Description("Selection colour used while the control does not have focus.")]
    public Color InactiveSelectionBackColor { get; set; } = Color.FromArgb(215, 218, 226);

    /// <summary>
    /// Caret width in pixels. It is also the margin EnsureCaretVisible keeps at the right edge, so
    /// a wide caret at the end of the text is never clipped.
    /// </summary>
    private int _caretWidth = 1;
    private int _borderRadius = 3;
    private float _borderThickness = 1f;
    [Category("Modern Appearance")]
    [DefaultValue(1)]
    [Description("Width of the system caret in pixels.")]
    public int CaretWidth
    {
        get { return _caretWidth; }
        set
        {
            // Values below 1 become 1. RecreateCaret rebuilds the caret only if one currently
            // exists; otherwise the new width is used when CreateSystemCaret next runs on focus.
            int width = Math.Max(1, value);
            if (_caretWidth == width) return;

            _caretWidth = width;
            RecreateCaret();
        }
    }

    [Category("Modern Appearance")]
    [DefaultValue(3)]
    public int BorderRadius
    {
        get { return _borderRadius; }
        // A negative radius is stored as 0, which GetRoundedRectangle draws as a plain rectangle.
        set { _borderRadius = Math.Max(0, value); Invalidate(); }
    }

    [Category("Modern Appearance")]
    [DefaultValue(1f)]
    public float BorderThickness
    {
        get { return _borderThickness; }
        // At 0 the border pen is skipped in OnPaint, but the fill is still inset by at least half
        // a pixel there.
        set { _borderThickness = Math.Max(0f, value); Invalidate(); }
    }

    /// <summary>
    /// Inner padding around the text.
    /// </summary>
    private int _padLeft = 6;

    [Category("Modern Appearance")]
    [DefaultValue(6)]
    public int TextPaddingLeft
    {
        get { return _padLeft; }
        set
        {
            // Padding changes ContentWidth, so the scroll offset is recomputed before repainting;
            // otherwise the caret could sit outside the new content area.
            _padLeft = Math.Max(0, value);
            EnsureCaretVisible();
            Invalidate();
        }
    }

    private int _padRight = 6;

    [Category("Modern Appearance")]
    [DefaultValue(6)]
    public int TextPaddingRight
    {
        get { return _padRight; }
        set
        {
            _padRight = Math.Max(0, value);
            EnsureCaretVisible();
            Invalidate();
        }
    }

    private string _placeholder = string.Empty;

    [Category("Modern Appearance")]
    [Description("Grey hint text shown while the control is empty.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string PlaceholderText
    {
        get { return _placeholder; }
        // Null is stored as empty, and DrawPlaceholder treats empty as "no hint".
        set { _placeholder = value ?? string.Empty; Invalidate(); }
    }

    /// <summary>
    /// Colour of the <see cref="PlaceholderText"/> hint; independent of the text's
    /// <see cref="Control.ForeColor"/> so a focused control can show a dim hint.
    /// </summary>
    [Category("Modern Appearance")]
    public Color PlaceholderColor { get; set; } = Color.FromArgb(150, 150, 150);

    /// <summary>
    /// Whether the hint stays visible while the control is focused and still empty.
    /// Defaults to true, which suits a hint that teaches the expected input.
    /// </summary>
    [Category("Modern Appearance")]
    [Description("Keep showing the placeholder while focused, as long as the text is empty.")]
    [DefaultValue(true)]
    public bool PlaceholderWhileFocused { get; set; } = true;

    private bool _underline;

    [Category("Modern Appearance")]
    [Description("Draw only a bottom border instead of a full outline.")]
    [DefaultValue(false)]
    public bool UnderlineStyle
    {
        get { return _underline; }
        // In underline mode OnPaint fills the whole client rectangle and draws only a bottom line,
        // ignoring BorderRadius.
        set { _underline = value; Invalidate(); }
    }

    /// <summary>
    /// Runs only while a drag selection is in a gutter; OnMouseMove starts it, and OnMouseUp and
    /// OnLostFocus stop it.
    /// </summary>
    private readonly Timer _dragScrollTimer;
    /// <summary>
    /// -1 steps the caret left, +1 steps it right, 0 means the pointer is inside the content area.
    /// </summary>
    private int _dragScrollDirection;
    /// <summary>
    /// True between CreateCaret and DestroyCaret; every other caret call is guarded by it so no
    /// call targets a caret that does not exist.
    /// </summary>
    private bool _caretCreated;
    /// <summary>
    /// Mirrors whether HideCaret is in effect. Win32 hide calls are cumulative, so this flag keeps
    /// each ShowCaret matched by exactly one hide.
    /// </summary>
    private bool _caretHidden;

    /// <summary>
    /// The Win32 caret belongs to the thread's focused window, so these calls are made only while
    /// the control holds focus and a handle.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool CreateCaret(IntPtr hWnd, IntPtr hBitmap, int nWidth, int nHeight);

    [DllImport("user32.dll")]
    private static extern bool DestroyCaret();

    [DllImport("user32.dll")]
    private static extern bool ShowCaret(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern bool HideCaret(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern bool SetCaretPos(int x, int y);

    /// <summary>Hide the caret entirely while the control is read-only.</summary>
    [Category("Behavior")]
    [Description("Hide the caret entirely while the control is read-only.")]
    [DefaultValue(false)]
    public bool HideCaretWhenReadOnly { get; set; }

    /// <summary>
    /// When a push makes the undo list longer than this, the oldest snapshot is dropped from the
    /// front.
    /// </summary>
    private const int UndoLimit = 128;
    /// <summary>
    /// NoPadding and SingleLine match the drawing flags, so measured widths line up with where GDI
    /// actually places the glyphs.
    /// </summary>
    private const TextFormatFlags MeasureFlags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
    /// <summary>
    /// Preserving clipping lets the content clip set in OnPaint and the selection clips in
    /// DrawTextContent limit what TextRenderer draws.
    /// </summary>
    private const TextFormatFlags DrawFlags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine |
                                              TextFormatFlags.PreserveGraphicsClipping |
                                              TextFormatFlags.PreserveGraphicsTranslateTransform |
                                              TextFormatFlags.NoPadding;

    /// <summary>
    /// The real, unmasked text; DisplayText derives the masked form from it on demand.
    /// </summary>
    private string _text = string.Empty;
    /// <summary>
    /// Caret and anchor are character boundaries in the range 0..length. The selection is the span
    /// between them, and the caret is the end that moves.
    /// </summary>
    private int _caret;
    private int _anchor;
    /// <summary>
    /// Pixels by which the text is shifted left; it stays 0 while the whole text fits in
    /// ContentWidth.
    /// </summary>
    private int _scroll;
    /// <summary>
    /// Backing field of Modified; ReplaceSelection sets it to true.
    /// </summary>
    private bool _modified;

    /// <summary>
    /// Stacks with the newest snapshot at the end. PushUndo clears redo, so redo only survives
    /// Undo/Redo round trips.
    /// </summary>
    private readonly List<Snapshot> _undo = new List<Snapshot>();
    private readonly List<Snapshot> _redo = new List<Snapshot>();

    private ToolTip _toolTip;
    private ContextMenuStrip _builtInMenu;

    // measurement caches: MeasureText dominates a full redraw while the glyph layout cannot change

    private int[] _offsets = new int[1];
    /// <summary>
    /// Set whenever the displayed string or the font changes; the Offsets getter then rebuilds the
    /// whole array lazily.
    /// </summary>
    private bool _offsetsDirty = true;
    /// <summary>
    /// 0 means "not measured yet"; OnFontChanged resets it so the next read measures again.
    /// </summary>
    private int _lineHeight;
    private int _sentinelWidth = -1; // width of a lone '|', subtracted from prefixes that end right there
    /// <summary>
    /// Drives the hover colours; it is set by OnMouseEnter or the first mouse move and cleared on
    /// leave.
    /// </summary>
    private bool _hovered;
    /// <summary>
    /// True from a left mouse down until mouse up or loss of focus; while true, mouse moves move
    /// the caret and keep the anchor.
    /// </summary>
    private bool _selecting;

    public ModernTextBox()
    {
        // With UserPaint and AllPaintingInWmPaint all drawing happens in OnPaint, and
        // OptimizedDoubleBuffer avoids flicker from the two-pass text drawing.
        SetStyle(ControlStyles.UserPaint |
                 ControlStyles.ResizeRedraw |
                 ControlStyles.StandardClick |
                 ControlStyles.Selectable |
                 ControlStyles.StandardDoubleClick |
                 ControlStyles.AllPaintingInWmPaint |
                 ControlStyles.OptimizedDoubleBuffer, true);

        Font = new Font("Segoe UI", 9f);
        ForeColor = Color.FromArgb(30, 30, 30);
        BackColor = Color.White;
        TabStop = true;
        Width = 160;
        Height = 23;

        // A 40 ms interval gives roughly 25 one-character scroll steps per second while dragging
        // in a gutter.
        _dragScrollTimer = new Timer { Interval = 40 };
        _dragScrollTimer.Tick += DragScrollTimer_Tick;
    }

    /// <summary>
    /// Moves only the caret, so the drag selection grows from the fixed anchor. For example, caret
    /// 10 with direction -1 becomes 9, then EnsureCaretVisible scrolls it into view.
    /// </summary>
    private void DragScrollTimer_Tick(object sender, EventArgs e)
    {
        if (_dragScrollDirection == 0) return;
        _caret = Clamp(_caret + _dragScrollDirection, 0, _text.Length);
        EnsureCaretVisible();
        Invalidate();
    }

    // -- modern additions -------------------------------------------------

    private string _tooltipText = string.Empty;

    [Category("Modern Appearance")]
    [Description("Tooltip text shown on hover. Leave empty for no tooltip.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string TooltipText
    {
        get { return _tooltipText; }
        set
        {
            _tooltipText = value ?? string.Empty;
            // The ToolTip is created on first assignment; setting an empty string keeps the
            // instance and just clears the text.
            if (_toolTip == null) _toolTip = new ToolTip();
            _toolTip.SetToolTip(this, _tooltipText);
        }
    }

    // -- text -------------------------------------------------------------

    private int _maxLength = 32767;

    [Category("Appearance")]
    [Localizable(true)]
    [DefaultValue("")]
    public override string Text
    {
        get { return _text; }
        set
        {
            // Null becomes empty, and the value passes through the same line-break, casing and
            // length rules as typed input.
            string next = Sanitize(value ?? string.Empty);
            // Comparison happens after sanitizing, so assigning text that sanitizes to the current
            // value records no undo step and raises no event.
            if (next == _text) return;

            // The snapshot is taken before the overwrite, so Undo restores the previous text with
            // its caret and selection.
            PushUndo();
            _text = next;
            _offsetsDirty = true;
            // Assigning Text collapses any selection and puts the caret at the end.
            _caret = _anchor = _text.Length;
            EnsureCaretVisible();
            Invalidate();
            OnTextChanged(EventArgs.Empty);
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int TextLength { get { return _text.Length; } }

    /// <summary>
    /// Maximum number of characters accepted, including pastes and SelectedText replacements.
    /// Set to 0 or lower for no limit.
    /// </summary>
    [Category("Behavior")]
    [DefaultValue(32767)]
    public int MaxLength
    {
        get { return _maxLength; }
        set
        {
            // Negative values become 0, meaning "no limit". Truncation goes through the Text
            // setter, so it is undoable; for example, 10 characters with MaxLength 4 keep the
            // first 4.
            _maxLength = Math.Max(0, value);
            if (_maxLength > 0 && _text.Length > _maxLength)
                Text = _text.Substring(0, _maxLength);
        }
    }

    [Category("Behavior")]
    [DefaultValue(true)]
    public bool ShortcutsEnabled { get; set; } = true;

    [Category("Behavior")]
    [DefaultValue(true)]
    public bool HideSelection { get; set; } = true;

    // -- read only / passwords / casing / alignment ----------------------

    private bool _readOnly;

    [Category("Behavior")]
    [DefaultValue(false)]
    public bool ReadOnly
    {
        get { return _readOnly; }
        set
        {
            // ReadOnly blocks ReplaceSelection, Undo, Redo, Cut and Paste; CurrentBackColor and
            // CurrentBorderColor use it to pick their colours.
            if (_readOnly == value) return;
            _readOnly = value;
            Invalidate();
            OnReadOnlyChanged(EventArgs.Empty);
        }
    }

    private char _passwordChar;

    [Category("Behavior")]
    [DefaultValue('\0')]
    public char PasswordChar
    {
        get { return _passwordChar; }
        set
        {
            // Offsets are measured on the masked string, whose glyph widths differ, so they must
            // be rebuilt before scrolling is recomputed.
            if (_passwordChar == value) return;
            _passwordChar = value;
            _offsetsDirty = true;
            EnsureCaretVisible();
            Invalidate();
        }
    }

    private bool _useSystemPasswordChar;

    [Category("Behavior")]
    [DefaultValue(false)]
    public bool UseSystemPasswordChar
    {
        get { return _useSystemPasswordChar; }
        set
        {
            if (_useSystemPasswordChar == value) return;
            _useSystemPasswordChar = value;
            _offsetsDirty = true;  // offsets are measured over the displayed text
            EnsureCaretVisible();
            Invalidate();
        }
    }

    /// <summary>
    /// Copy and the built-in menu read this to keep masked text off the clipboard.
    /// </summary>
    private bool IsPasswordMode
    {
        get { return _useSystemPasswordChar || _passwordChar != '\0'; }
    }

    /// <summary>The text the user sees: dots or the password character per character.</summary>
    private string DisplayText
    {
        get
        {
            // U+25CF, the "black circle" the system itself uses for masked text
            if (_useSystemPasswordChar) return new string('\u25CF', _text.Length);
            // The mask has one character per real character, so every index maps one-to-one onto
            // the offsets array.
            if (_passwordChar != '\0') return new string(_passwordChar, _text.Length);
            return _text;
        }
    }

    private CharacterCasing _casing = CharacterCasing.Normal;

    [Category("Behavior")]
    [DefaultValue(CharacterCasing.Normal)]
    public CharacterCasing CharacterCasing
    {
        get { return _casing; }
        set
        {
            // Existing text is re-sanitized in place; this path records no undo snapshot and
            // leaves caret and anchor as they were.
            if (_casing == value) return;
            _casing = value;

            // An existing text is coerced right away.
            string cased = Sanitize(_text);
            if (cased != _text)
            {
                _text = cased;
                _offsetsDirty = true;
                OnTextChanged(EventArgs.Empty);
            }
            Invalidate();
        }
    }

    private HorizontalAlignment _align = HorizontalAlignment.Left;

    [Category("Appearance")]
    [DefaultValue(HorizontalAlignment.Left)]
    public HorizontalAlignment TextAlign
    {
        get { return _align; }
        set
        {
            // Alignment moves TextOriginX only while the text fits; once it overflows, the origin
            // is the left padding whatever the setting.
            if (_align == value) return;
            _align = value;
            EnsureCaretVisible();
            Invalidate();
            OnTextAlignChanged(EventArgs.Empty);
        }
    }

    // -- selection --------------------------------------------------------

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SelectionStart { get { return Math.Min(_anchor, _caret); } set { Select(value, SelectionLength); } }

    /// <summary>
    /// The setter keeps the current start. For example, with selection 2..5, setting
    /// SelectionLength to 1 gives 2..3, and Select clamps the length to what remains of the text.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SelectionLength { get { return Math.Abs(_caret - _anchor); } set { Select(SelectionStart, value); } }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SelectedText
    {
        // The raw text is returned even in password mode; only Copy and the menu check the mask.
        get { return _text.Substring(SelectionStart, SelectionLength); }
        // Routed through ReplaceSelection, so it is ignored while read-only, records undo, sets
        // Modified, and is cut to the room MaxLength leaves.
        set { ReplaceSelection(value ?? string.Empty, true); }
    }

    /// <summary>
    /// Select the entire text while keeping the current scroll position.
    /// </summary>
    public void SelectAll()
    {
        // The caret ends at the text end. EnsureCaretVisible scrolls only if that end lies outside
        // the content area.
        _anchor = 0;
        _caret = _text.Length;
        EnsureCaretVisible();
        Invalidate();
    }

    /// <summary>
    /// Deselect any text.
    /// </summary>
    public void DeselectAll()
    {
        // Collapses onto the caret, so the caret does not move and no scrolling happens.
        _anchor = _caret;
        Invalidate();
    }

    /// <summary>
    /// Select text starting at a specific char index and take the length that you wish.
    /// </summary>
    /// <param name="start"></param>
    /// <param name="length"></param>
    public void Select(int start, int length)
    {
        // Both values are clamped instead of throwing. With a 5-character text, Select(3, 10)
        // gives anchor 3 and caret 5, and Select(-2, 1) gives anchor 0 and caret 1.
        start = Clamp(start, 0, _text.Length);
        length = Clamp(length, 0, _text.Length - start);
        _anchor = start;
        _caret = start + length;
        EnsureCaretVisible();
        Invalidate();
    }

    // -- clipboard / undo -------------------------------------------------

    /// <summary>
    /// Clear all of the text out of the text box.
    /// </summary>
    public void Clear()
    {
        // Goes through the Text setter, so it can be undone and does nothing when the text is
        // already empty.
        Text = string.Empty;
    }

    /// <summary>
    /// Clear the entire undo buffer.
    /// </summary>
    public void ClearUndo()
    {
        // Clears only history; the text, caret and Modified stay as they are.
        _undo.Clear();
        _redo.Clear();
    }

    /// <summary>
    /// Append text to the end of the contents of the text box.
    /// </summary>
    /// <param name="text"></param>
    public void AppendText(string text)
    {
        // Null or empty input returns early. This path bypasses ReplaceSelection, so ReadOnly does
        // not block it, Modified is left unchanged, and MaxLength cuts from the combined end.
        if (string.IsNullOrEmpty(text)) return;

        PushUndo();
        _text = Sanitize(_text + text);
        _offsetsDirty = true;
        _caret = _anchor = _text.Length;
        EnsureCaretVisible();
        Invalidate();
        OnTextChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Copy the current selection in the text box to the Clipboard.
    /// </summary>
    public void Copy()
    {
        // Nothing is copied for an empty selection.
        if (SelectionLength == 0) return;
        if (IsPasswordMode) return; // never leak masked content

        // Any clipboard exception is swallowed, so the shortcut silently does nothing instead of
        // throwing to the caller.
        try { Clipboard.SetText(SelectedText); }
        catch (Exception) { /* clipboard can be locked by another process */ }
    }

    /// <summary>
    /// Move the current selection in the text box to the Clipboard.
    /// </summary>
    public void Cut()
    {
        // The selection is removed whether or not Copy placed it on the clipboard; in password
        // mode Copy returns early and only the deletion happens.
        if (_readOnly || SelectionLength == 0) return;

        Copy();
        ReplaceSelection(string.Empty, true);
    }

    /// <summary>
    /// Replaces the current selected text in the text box with the contents of the Clipboard.
    /// </summary>
    public void Paste()
    {
        if (_readOnly) return;

        string content;
        try
        {
            // A clipboard holding only non-text formats leaves the text untouched.
            if (!Clipboard.ContainsText()) return;
            content = Clipboard.GetText();
        }
        catch (Exception) { return; }

        if (string.IsNullOrEmpty(content)) return;
        // ReplaceSelection turns line breaks and tabs into spaces, applies casing and cuts to the
        // remaining MaxLength room.
        ReplaceSelection(content, true);
    }

    /// <summary>
    /// Replace the current selected text in the text box with a specific string.
    /// </summary>
    /// <param name="text"></param>
    public void Paste(string text)
    {
        if (_readOnly) return;
        // An empty string deletes the current selection and does nothing when there is none.
        ReplaceSelection(text ?? string.Empty, true);
    }

    public void Undo()
    {
        // The current state goes onto redo first, so Redo can return to it. This does not call
        // PushUndo, so the redo history is kept.
        if (_readOnly || _undo.Count == 0) return;

        _redo.Add(new Snapshot { Text = _text, Caret = _caret, Anchor = _anchor });
        Snapshot prev = _undo[_undo.Count - 1];
        _undo.RemoveAt(_undo.Count - 1);
        // ApplySnapshot leaves Modified and both history lists alone.
        ApplySnapshot(prev);
    }

    public void Redo()
    {
        if (_readOnly || _redo.Count == 0) return;

        // Mirror of Undo: the current state becomes the newest undo entry, then the newest redo
        // entry is applied.
        _undo.Add(new Snapshot { Text = _text, Caret = _caret, Anchor = _anchor });
        Snapshot next = _redo[_redo.Count - 1];
        _redo.RemoveAt(_redo.Count - 1);
        ApplySnapshot(next);
    }

    /// <summary>
    /// Scroll the contents of the text box to the current caret position.
    /// </summary>
    public void ScrollToCaret()
    {
        // Only the scroll offset changes; the caret and selection stay where they are.
        EnsureCaretVisible();
        Invalidate();
    }

    // -- char <-> position ------------------------------------------------

    /// <summary>
    /// Get the zero-based character index of the character closest to the specified point.
    /// </summary>
    /// <param name="pt"></param>
    /// <returns></returns>
    public int GetCharIndexFromPosition(Point pt)
    {
        // Only X is used because the control has a single line. The result is a caret boundary, so
        // it can equal the text length.
        return IndexFromX(pt.X);
    }

    /// <summary>
    /// Get the location within the control at the specified character index.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Point GetPositionFromCharIndex(int index)
    {
        index = Clamp(index, 0, _text.Length);
        // For example, left padding 6, left alignment, offsets[3] = 20 and scroll 0 give X = 26; Y
        // is the vertically centred text top.
        return new Point(TextOriginX + Offsets[index] - _scroll, TextTop);
    }

    public int GetFirstCharIndexFromLine(int lineNumber)
    {
        return 0;
    }

    public int GetFirstCharIndexOfCurrentLine()
    {
        // The current line is always the only line, which starts at 0.
        return 0;
    }

    public int GetLineFromCharIndex(int index)
    {
        return 0;
    }

    /// <summary>
    /// Raised when the <see cref="ReadOnly"/> property changes.
    /// </summary>
    [Category("Property Changed")]
    public event EventHandler ReadOnlyChanged;

    protected virtual void OnReadOnlyChanged(EventArgs e)
    {
        // The handler is copied to a local first, so a subscriber removed on another thread
        // between the check and the call does not cause a null call.
        EventHandler handler = ReadOnlyChanged;
        if (handler != null) handler(this, e);
    }

    [Category("Property Changed")]
    public event EventHandler ModifiedChanged;

    [Category("Property Changed")]
    public event EventHandler TextAlignChanged;

    protected virtual void OnModifiedChanged(EventArgs e)
    {
        EventHandler handler = ModifiedChanged;
        if (handler != null) handler(this, e);
    }

    protected virtual void OnTextAlignChanged(EventArgs e)
    {
        EventHandler handler = TextAlignChanged;
        if (handler != null) handler(this, e);
    }

    /// <summary>
    /// Whether the text has been edited by typing, deleting, cutting or pasting.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Modified
    {
        // Only ReplaceSelection sets this to true; assigning Text, AppendText and Undo/Redo leave
        // it as it is. ModifiedChanged fires only on an actual change.
        get { return _modified; }
        set
        {
            if (_modified == value) return;
            _modified = value;
            OnModifiedChanged(EventArgs.Empty);
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CanUndo { get { return _undo.Count > 0; } }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CanRedo { get { return _redo.Count > 0; } }

    /// <summary>
    /// Select all text in the text box when the control is entered.
    /// </summary>
    [Category("Behavior")]
    [Description("Select the whole text when the control receives focus.")]
    [DefaultValue(false)]
    public bool SelectAllOnFocus { get; set; }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string[] Lines
    {
        // The single line is wrapped in a new one-element array. The setter keeps only the first
        // element and discards the rest.
        get { return new string[] { _text }; }
        set { Text = value == null || value.Length == 0 ? string.Empty : value[0]; }
    }

    [Browsable(false)]
    public int PreferredHeight { get { return LineHeight + 8; } }

    // -- border style -----------------------------------------------------

    private BorderStyle _borderStyle = BorderStyle.Fixed3D;

    /// <summary>
    /// Maps the classic <see cref="BorderStyle"/> onto the modern border rendering:
    /// <see cref="BorderStyle.Fixed3D"/> keeps a one-pixel border with the current radius,
    /// <see cref="BorderStyle.FixedSingle"/> a square one-pixel border, and
    /// <see cref="BorderStyle.None"/> none at all.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(BorderStyle.Fixed3D)]
    public BorderStyle BorderStyle
    {
        get { return _borderStyle; }
        set
        {
            if (_borderStyle == value) return;
            // The cases write the backing fields directly, overriding any earlier BorderThickness
            // or BorderRadius value. Fixed3D restores a 1-pixel border but keeps the current
            // radius, while FixedSingle forces square corners.
            _borderStyle = value;
            switch (value)
            {
                case BorderStyle.None: _borderThickness = 0f; break;
                case BorderStyle.FixedSingle: _borderThickness = 1f; _borderRadius = 0; break;
                default: _borderThickness = 1f; break;
            }
            Invalidate();
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(false)]
    public bool AcceptsTab { get; set; }

    // -- helpers ----------------------------------------------------------

    private int LineHeight
    {
        get
        {
            // "Xg" spans both a capital and a descender, so the height covers the full glyph
            // range. The result is cached until OnFontChanged resets it to 0.
            if (_lineHeight <= 0)
                _lineHeight = TextRenderer.MeasureText("Xg", Font,
                    new Size(int.MaxValue, int.MaxValue), MeasureFlags).Height;
            return _lineHeight;
        }
    }

    /// <summary>
    /// The text is centred vertically; for example, height 23 and line height 15 give 4. A control
    /// shorter than one line clamps to 0 instead of going negative.
    /// </summary>
    private int TextTop { get { return Math.Max(0, (ClientSize.Height - LineHeight) / 2); } }
    /// <summary>
    /// For example, width 160 with padding 6 and 6 gives 148. It is at least 1 so scroll and
    /// alignment math never work with a zero or negative area.
    /// </summary>
    private int ContentWidth { get { return Math.Max(1, ClientSize.Width - _padLeft - _padRight); } }

    /// <summary>
    /// Width of <paramref name="prefix"/> as GDI lays it out; offsets are measured as successive
    /// prefixes rather than per character so kerning and ligatures keep the caret on the glyph edges.
    /// A trailing '|' is appended and its own width subtracted, so trailing spaces and the last
    /// glyph's side-bearing are counted as they are when more text follows.
    /// </summary>
    private int PrefixWidth(string prefix)
    {
        // For example, if "|" measures 4 and "ab|" measures 18, the prefix "ab" is 14 wide. The
        // sentinel is cached per font and reset to -1 by OnFontChanged.
        Size constrained = new Size(int.MaxValue, int.MaxValue);
        if (_sentinelWidth < 0)
            _sentinelWidth = TextRenderer.MeasureText("|", Font, constrained, MeasureFlags).Width;

        return TextRenderer.MeasureText(prefix + "|", Font, constrained, MeasureFlags).Width - _sentinelWidth;
    }

    private int[] Offsets
    {
        get
        {
            if (_offsetsDirty) BuildOffsets();
            return _offsets;
        }
    }

    /// <summary>
    /// Builds length+1 entries, where entry i is the pixel X of the boundary before character i.
    /// For "ab" that is 0, width("a") and width("ab"); the last entry is the total width.
    /// </summary>
    private void BuildOffsets()
    {
        string display = DisplayText;
        _offsets = new int[display.Length + 1];
        // 0 for the empty text as well, so a fresh control never reports a width it was not measured for
        _offsets[0] = 0;
        if (display.Length == 0)
        {
            _offsetsDirty = false;
            return;
        }

        // Up to 512 characters each prefix is measured whole, which costs quadratic characters
        // measured. Past that, single-character widths are summed, which ignores kerning between
        // neighbours.
        if (display.Length <= 512)
        {
            // every prefix measures at its own width, kerning and ligatures included
            for (int i = 1; i <= display.Length; i++)
                _offsets[i] = PrefixWidth(display.Substring(0, i));
        }
        else
        {
            // summed per character, so huge texts stay linear in MeasureText calls
            int running = 0;
            for (int i = 0; i < display.Length; i++)
            {
                running += PrefixWidth(display[i].ToString());
                _offsets[i + 1] = running;
            }
        }
        // The flag is cleared only after the array is complete, so a failed measure leaves it
        // dirty and the next read rebuilds.
        _offsetsDirty = false;
    }

    /// <summary>
    /// Total advance of the text. Derived from the same offsets as the hit-testing so the
    /// alignment never disagrees with it by a pixel.
    /// </summary>
    private int TextWidth { get { int[] offsets = Offsets; return offsets[offsets.Length - 1]; } }

    /// <summary>
    /// X of the text origin before scrolling: left, centred or right within the padded content area,
    /// or the left padding once the text no longer fits.
    /// </summary>
    private int TextOriginX
    {
        get
        {
            int content = ContentWidth;
            int width = TextWidth;
            // Once the text is as wide as the area, alignment is ignored and horizontal scrolling
            // takes over from the left padding.
            if (width >= content) return _padLeft;

            switch (_align)
            {
                case HorizontalAlignment.Center:
                    // For example, content 148 and text 48: centre gives 6 + 50 = 56, and right
                    // gives 6 + 100 = 106.
                    return _padLeft + (content - width) / 2;
                case HorizontalAlignment.Right:
                    return _padLeft + (content - width);
                default:
                    return _padLeft;
            }
        }
    }

    /// <summary>
    /// Character index under a client X: each glyph splits into two halves, and left of the
    /// text or past its end the nearest caret edge answers.
    /// </summary>
    private int IndexFromX(int x)
    {
        int[] offsets = Offsets;
        // The X is converted to a text-space coordinate by undoing the origin and the scroll.
        int local = x - TextOriginX + _scroll;
        if (local <= 0) return 0;
        // Past the end, the last boundary (the text length) is returned.
        if (local >= offsets[offsets.Length - 1]) return offsets.Length - 1;

        // This is a linear scan for the glyph containing local. With offsets {0, 8, 16}, local 11
        // falls in glyph 1, whose midpoint is 12, so it returns 1; local 13 returns 2.
        for (int i = 0; i < offsets.Length - 1; i++)
        {
            if (local < offsets[i + 1])
            {
                int mid = (offsets[i] + offsets[i + 1]) / 2;
                return local >= mid ? i + 1 : i;
            }
        }
        return offsets.Length - 1;
    }

    /// <summary>
    /// Adjusts _scroll just enough to keep the caret boundary inside the content area; every caret
    /// move, edit, resize and font change calls it before repainting.
    /// </summary>
    private void EnsureCaretVisible()
    {
        int[] offsets = Offsets;
        int caretX = offsets[Clamp(_caret, 0, offsets.Length - 1)];
        int content = ContentWidth;
        int total = TextWidth;
        // A text that fits is never scrolled, which also resets any old scroll after deletions.
        if (total <= content) { _scroll = 0; return; }

        // For example, content 100, caret width 1, caret X 250 and scroll 0 give 250 > 99, so
        // scroll becomes 151 and the caret lands at the right edge, at padding + 99.
        if (caretX - _scroll < 0)
            _scroll = caretX;
        else if (caretX - _scroll > content - _caretWidth)
            _scroll = caretX - content + _caretWidth;

        // The upper bound leaves room for the caret after the last glyph, so scrolling never goes
        // further than showing the end.
        _scroll = Clamp(_scroll, 0, Math.Max(0, total - content + _caretWidth));
    }

    private static int Clamp(int v, int lo, int hi)
    {
        // When lo exceeds hi, lo wins, because the lower bound is tested first.
        return v < lo ? lo : (v > hi ? hi : v);
    }

    // -- system caret -----------------------------------------------------

    private void CreateSystemCaret()
    {
        // A caret can only be created for the focused window with a handle. It starts hidden, and
        // UpdateSystemCaret positions it and then shows it.
        if (_caretCreated || !IsHandleCreated || !Focused) return;

        CreateCaret(Handle, IntPtr.Zero, _caretWidth, LineHeight);
        _caretCreated = true;
        _caretHidden = true;
        UpdateSystemCaret();
    }

    private void DestroySystemCaret()
    {
        if (!_caretCreated) return;

        // Resetting the flags lets the next CreateSystemCaret start from a hidden, fresh caret.
        DestroyCaret();
        _caretCreated = false;
        _caretHidden = true;
    }

    private void RecreateCaret()
    {
        // Only an existing caret is rebuilt, picking up a new CaretWidth or font height; otherwise
        // the next focus creates it at the current size.
        if (!_caretCreated) return;
        DestroySystemCaret();
        CreateSystemCaret();
    }

    private void UpdateSystemCaret()
    {
        // Called at the end of every OnPaint, so the caret always follows the latest scroll and
        // alignment.
        if (!_caretCreated || !IsHandleCreated || !Focused || !Enabled) return;

        // While text is selected, the selection band replaces the caret; read-only mode can hide
        // it as well.
        if (SelectionLength > 0 || (_readOnly && HideCaretWhenReadOnly))
        {
            if (!_caretHidden) { HideCaret(Handle); _caretHidden = true; }
            return;
        }

        int[] offsets = Offsets;
        SetCaretPos(TextOriginX + offsets[Clamp(_caret, 0, offsets.Length - 1)] - _scroll, TextTop);
        if (_caretHidden) { ShowCaret(Handle); _caretHidden = false; }
        else { HideCaret(Handle); ShowCaret(Handle); }
    }

    private string ApplyCasing(string s)
    {
        switch (_casing)
        {
            // ToUpper and ToLower without arguments use the current culture's casing rules.
            case CharacterCasing.Upper: return s.ToUpper();
            case CharacterCasing.Lower: return s.ToLower();
            default: return s;
        }
    }

    private static string StripLineBreaks(string s)
    {
        // single-line control: every break and tab becomes a space
        return s.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
    }

    /// <summary>
    /// Order matters: breaks are stripped, casing is applied, then the length is cut, so the cut
    /// counts characters as they will be stored.
    /// </summary>
    private string Sanitize(string s)
    {
        if (string.IsNullOrEmpty(s)) return string.Empty;

        s = ApplyCasing(StripLineBreaks(s));
        if (_maxLength > 0 && s.Length > _maxLength)
            s = s.Substring(0, _maxLength);
        return s;
    }

    private void PushUndo()
    {
        // The state is recorded before the edit it precedes; any new edit clears redo, so history
        // never branches.
        _undo.Add(new Snapshot { Text = _text, Caret = _caret, Anchor = _anchor });
        if (_undo.Count > UndoLimit) _undo.RemoveAt(0);
        _redo.Clear();
    }

    private void ApplySnapshot(Snapshot s)
    {
        _text = s.Text;
        _offsetsDirty = true;
        // The indices are clamped defensively against the restored text's length before scrolling
        // is recomputed.
        _caret = Clamp(s.Caret, 0, _text.Length);
        _anchor = Clamp(s.Anchor, 0, _text.Length);
        EnsureCaretVisible();
        Invalidate();
        OnTextChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Core edit path: the selection range is replaced by the sanitized insert. Typing, paste, cut,
    /// delete and the SelectedText setter all come here with recordUndo true.
    /// </summary>
    private void ReplaceSelection(string insert, bool recordUndo)
    {
        if (_readOnly) return;

        int start = SelectionStart;
        int length = SelectionLength;

        insert = ApplyCasing(StripLineBreaks(insert ?? string.Empty));

        if (_maxLength > 0)
        {
            // Room counts what remains after the selection is removed. For example, MaxLength 10,
            // text 8 and selection 2 leave 10 - 6 = 4, so "abcdef" is cut to "abcd".
            int room = _maxLength - (_text.Length - length);
            // With no room, an insert is dropped entirely, while a deletion (empty insert) still
            // proceeds.
            if (room <= 0 && insert.Length > 0) return; // nothing fits; a pure deletion always does
            if (room > 0 && insert.Length > room) insert = insert.Substring(0, room);
        }

        // An empty selection with an empty insert would change nothing, so no undo snapshot or
        // event is produced.
        if (length == 0 && insert.Length == 0) return;

        if (recordUndo) PushUndo();

        // The builder is presized to the final length; the text is assembled as the part before
        // the selection, the insert, then the part after the selection.
        StringBuilder sb = new StringBuilder(_text.Length - length + insert.Length);
        sb.Append(_text, 0, start);
        sb.Append(insert);
        sb.Append(_text, start + length, _text.Length - start - length);
        _text = sb.ToString();
        _offsetsDirty = true;

        // The selection collapses to just after the inserted text, or to the deletion point when
        // nothing is inserted.
        _caret = _anchor = start + insert.Length;
        Modified = true;
        EnsureCaretVisible();
        Invalidate();
        OnTextChanged(EventArgs.Empty);
    }

    private void DeleteBack(bool wholeWord)
    {
        if (_readOnly) return;
        // An existing selection is deleted as a whole, whether or not Ctrl is held.
        if (SelectionLength > 0) { ReplaceSelection(string.Empty, true); return; }
        if (_caret == 0) return;

        // The deletion becomes a selection by moving the anchor, which reuses ReplaceSelection. In
        // "foo bar" with the caret at 7, Ctrl+Back sets the anchor to 4 and removes "bar".
        _anchor = wholeWord ? PrevWordStart(_caret) : _caret - 1;
        ReplaceSelection(string.Empty, true);
    }

    private void DeleteForward(bool wholeWord)
    {
        if (_readOnly) return;
        if (SelectionLength > 0) { ReplaceSelection(string.Empty, true); return; }
        if (_caret >= _text.Length) return;

        // The range runs forward, with the anchor after the caret; SelectionStart takes the
        // smaller end, so ReplaceSelection still deletes from the caret.
        _anchor = wholeWord ? NextWordStart(_caret) : _caret + 1;
        ReplaceSelection(string.Empty, true);
    }

    // -- movement ---------------------------------------------------------

    private static bool IsWordChar(char c)
    {
        // Letters, digits and underscore form words; everything else, including punctuation, acts
        // as a separator.
        return char.IsLetterOrDigit(c) || c == '_';
    }

    /// <summary>
    /// Previous word start: first step over the separators left of the caret, then over the word.
    /// </summary>
    private int PrevWordStart(int index)
    {
        // In "foo  bar", index 5 first skips the two spaces back to 3, then skips "foo" to 0.
        int i = Clamp(index, 0, _text.Length);
        while (i > 0 && !IsWordChar(_text[i - 1])) i--;
        while (i > 0 && IsWordChar(_text[i - 1])) i--;
        return i;
    }

    private int NextWordStart(int index)
    {
        // This is the reverse order of PrevWordStart: from 0 in "foo  bar" it skips "foo" to 3,
        // then the spaces to 5, the start of "bar".
        int i = Clamp(index, 0, _text.Length);
        while (i < _text.Length && IsWordChar(_text[i])) i++;
        while (i < _text.Length && !IsWordChar(_text[i])) i++;
        return i;
    }

    private void MoveCaret(int to, bool extendSelection)
    {
        // The target is clamped, so callers can pass caret±1 at either end without checking.
        _caret = Clamp(to, 0, _text.Length);
        if (!extendSelection) _anchor = _caret; // plain move always collapses the selection here
        EnsureCaretVisible();
        Invalidate();
    }

    // -- input ------------------------------------------------------------

    protected override bool IsInputKey(Keys keyData)
    {
        // keep the arrows and Home/End for the caret instead of losing them to dialog navigation
        Keys key = keyData & Keys.KeyCode;
        // Keys.End through Keys.Down is the contiguous range End, Home, Left, Up, Right, Down.
        if (key == Keys.Back || (key >= Keys.End && key <= Keys.Down) || key == Keys.Delete)
            return true;
        return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Base runs first, so a KeyDown subscriber that sets Handled overrides every built-in key
        // below.
        base.OnKeyDown(e);
        if (e.Handled) return;

        bool extend = e.Shift;
        bool word = e.Control;

        switch (e.KeyCode)
        {
            case Keys.Left:
                // With a selection and no Shift, Left collapses to the selection's start instead
                // of moving one more character.
                if (word) MoveCaret(PrevWordStart(_caret), extend);
                else if (SelectionLength > 0 && !extend) MoveCaret(SelectionStart, false);
                else MoveCaret(_caret - 1, extend);
                e.Handled = true;
                break;
            case Keys.Right:
                if (word) MoveCaret(NextWordStart(_caret), extend);
                else if (SelectionLength > 0 && !extend) MoveCaret(SelectionStart + SelectionLength, false);
                else MoveCaret(_caret + 1, extend);
                e.Handled = true;
                break;
            // With a single line, Up acts like Home and Down acts like End.
            case Keys.Home: case Keys.Up:
                MoveCaret(0, extend);
                e.Handled = true;
                break;
            case Keys.End: case Keys.Down:
                MoveCaret(_text.Length, extend);
                e.Handled = true;
                break;
            // Back and Delete are marked handled even when nothing changes, such as while
            // read-only.
            case Keys.Back:
                DeleteBack(word);
                e.Handled = true;
                break;
            case Keys.Delete:
                // Shift+Delete is the legacy cut gesture.
                if (extend && ShortcutsEnabled) Cut();
                else DeleteForward(word);
                e.Handled = true;
                break;
            case Keys.A:
                if (word && ShortcutsEnabled) { SelectAll(); e.Handled = true; }
                break;
            case Keys.C:
                if (word && ShortcutsEnabled) { Copy(); e.Handled = true; }
                break;
            case Keys.X:
                if (word && ShortcutsEnabled) { Cut(); e.Handled = true; }
                break;
            case Keys.V:
                if (word && ShortcutsEnabled) { Paste(); e.Handled = true; }
                break;
            case Keys.Z:
                // Ctrl+Shift+Z redoes, matching Ctrl+Y.
                if (word && ShortcutsEnabled)
                {
                    if (extend) Redo(); else Undo();
                    e.Handled = true;
                }
                break;
            case Keys.Y:
                if (word && ShortcutsEnabled) { Redo(); e.Handled = true; }
                break;

            // the system's legacy clipboard gestures
            case Keys.Insert:
                // Ctrl+Insert copies and Shift+Insert pastes; Ctrl is tested first.
                if (word && ShortcutsEnabled) { Copy(); e.Handled = true; }
                else if (extend && ShortcutsEnabled) { Paste(); e.Handled = true; }
                break;
        }

        if (e.Handled)
        {
            // Suppressing the key press keeps a handled shortcut from also reaching OnKeyPress as
            // a character.
            e.SuppressKeyPress = true;
        }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);
        if (e.Handled) return;
        // Control characters such as backspace, Enter, Tab and Ctrl+letter codes are dropped;
        // their actions, if any, happen in OnKeyDown.
        if (char.IsControl(e.KeyChar)) return;

        // Each typed character records its own undo snapshot, so Undo reverts one keystroke at a
        // time. ReplaceSelection ignores input while read-only.
        ReplaceSelection(e.KeyChar.ToString(), true);
        e.Handled = true;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (!Focused) Focus();

        if (e.Button == MouseButtons.Left)
        {
            int index = IndexFromX(e.X);
            // Shift-click moves only the caret, extending the selection from the existing anchor.
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                _caret = index;              // shift-click extends from the current anchor
            else
                _caret = _anchor = index;

            _selecting = true;
            EnsureCaretVisible();
            Invalidate();
            // Update paints synchronously, so the new caret and selection appear before any
            // further mouse moves are processed.
            Update();                        // repaint the selection before any drag-scrolling starts
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        if (!_hovered)
        {
            _hovered = true;
            Invalidate();
        }

        if (!_selecting) return;

        // left/right gutters scroll the text while a drag selection runs
        if (e.X < _padLeft) _dragScrollDirection = -1;
        else if (e.X > ClientSize.Width - _padRight) _dragScrollDirection = 1;
        else _dragScrollDirection = 0;

        if (_dragScrollDirection != 0 && !_dragScrollTimer.Enabled)
            _dragScrollTimer.Start();
        else if (_dragScrollDirection == 0 && _dragScrollTimer.Enabled)
            _dragScrollTimer.Stop();

        // The caret follows the pointer while the anchor stays at the mouse-down point.
        _caret = IndexFromX(e.X);
        EnsureCaretVisible();
        Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // A release of any button ends the drag and stops the scroll timer.
        _selecting = false;
        _dragScrollDirection = 0;
        _dragScrollTimer.Stop();
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);
        if (e.Button != MouseButtons.Left || _text.Length == 0) return;

        // In "foo bar", a click resolving to index 3 (the space) steps back to 2 because 'o' is a
        // word character, so "foo" (0..3) is selected.
        int index = Clamp(IndexFromX(e.X), 0, _text.Length);

        // a click just past a word's last character still picks that word
        if (index > 0 && (index == _text.Length || !IsWordChar(_text[index])) && IsWordChar(_text[index - 1]))
            index--;

        // select the run of word characters, or of separators, around the index
        bool inWord = index < _text.Length && IsWordChar(_text[index]);
        int start = index;
        while (start > 0 && IsWordChar(_text[start - 1]) == inWord) start--;
        int end = index;
        while (end < _text.Length && IsWordChar(_text[end]) == inWord) end++;

        _anchor = start;
        _caret = end;
        EnsureCaretVisible();
        Invalidate();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        _hovered = true;
        Invalidate();
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        _hovered = false;
        Invalidate();
        base.OnMouseLeave(e);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
        base.OnMouseClick(e);

        // The built-in menu appears only when no ContextMenuStrip is assigned and shortcuts are
        // enabled.
        if (e.Button == MouseButtons.Right && ShortcutsEnabled && ContextMenuStrip == null)
            BuiltInMenu.Show(this, e.Location);
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        // The selection is made before the caret exists, so UpdateSystemCaret creates it hidden
        // behind the selection.
        if (SelectAllOnFocus) SelectAll();
        CreateSystemCaret();
        Invalidate();
    }

    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);
        // The caret belongs to the focused window, so it is destroyed here; any drag in progress
        // is cancelled as well.
        DestroySystemCaret();
        _selecting = false;
        _dragScrollTimer.Stop();
        Invalidate();
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
        // The caret is destroyed before the handle goes away, because the caret is tied to that
        // window.
        DestroySystemCaret();
        base.OnHandleDestroyed(e);
    }

    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        // All font-dependent caches are reset: the line height, the sentinel width and the
        // offsets. The caret is recreated at the new height.
        _lineHeight = 0;
        _sentinelWidth = -1;
        _offsetsDirty = true;
        RecreateCaret();
        EnsureCaretVisible();
        Invalidate();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        EnsureCaretVisible();
        Invalidate();
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged(e);
        // A disabled control shows no caret; UpdateSystemCaret also refuses to act while disabled.
        if (!Enabled) DestroySystemCaret();
        Invalidate();
    }

    /// <summary>
    /// Matches the width and height set in the constructor.
    /// </summary>
    protected override Size DefaultSize { get { return new Size(160, 23); } }
    protected override Cursor DefaultCursor { get { return Cursors.IBeam; } }

    /// <summary>
    /// The stock Undo / Cut / Copy / Paste / Select All menu shown on right-click when
    /// <see cref="ModernTextBox.ShortcutsEnabled"/> and no ContextMenuStrip has been assigned.
    /// </summary>
    private ContextMenuStrip BuiltInMenu
    {
        get
        {
            // The menu is built once on first right-click and reused afterwards; Dispose releases
            // it.
            if (_builtInMenu == null)
            {
                _builtInMenu = new ContextMenuStrip();
                _builtInMenu.Items.Add("Undo", null, (s, e) => Undo());
                _builtInMenu.Items.Add(new ToolStripSeparator());
                _builtInMenu.Items.Add("Cut", null, (s, e) => Cut());
                _builtInMenu.Items.Add("Copy", null, (s, e) => Copy());
                _builtInMenu.Items.Add("Paste", null, (s, e) => Paste());
                _builtInMenu.Items.Add(new ToolStripSeparator());
                _builtInMenu.Items.Add("Select All", null, (s, e) => SelectAll());

                _builtInMenu.Opening += (s, e) =>
                {
                    bool hasSelection = SelectionLength > 0;
                    bool writable = !_readOnly;
                    bool hasClipboard;
                    try { hasClipboard = Clipboard.ContainsText(); }
                    catch (Exception) { hasClipboard = false; }

                    // The indices assume the item order above, with separators at 1 and 5;
                    // reordering the items requires updating these numbers.
                    _builtInMenu.Items[0].Enabled = writable && CanUndo;
                    // Cut and Copy stay disabled in password mode, matching the guard in Copy.
                    _builtInMenu.Items[2].Enabled = writable && hasSelection && !IsPasswordMode;
                    _builtInMenu.Items[3].Enabled = hasSelection && !IsPasswordMode;
                    _builtInMenu.Items[4].Enabled = writable && hasClipboard;
                    _builtInMenu.Items[6].Enabled = _text.Length > 0;
                };
            }
            return _builtInMenu;
        }
    }

    /// <summary>
    /// Left empty on purpose: OnPaint fills the area outside the rounded shape with the parent's
    /// colour, so a default background would only be overwritten.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
        // everything is painted in OnPaint so the border matches the rounded shape
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.PixelOffsetMode = PixelOffsetMode.Half;

        // Painting the parent's colour first makes the corners outside the rounded shape blend
        // with the container.
        using (SolidBrush parentBrush = new SolidBrush(Parent != null ? Parent.BackColor : SystemColors.Control))
            g.FillRectangle(parentBrush, ClientRectangle);

        Color back = CurrentBackColor;
        Color border = CurrentBorderColor;
        Color fore = Enabled ? ForeColor : DisabledForeColor;

        // The inset is at least half a pixel even with no border. For example, thickness 2 gives
        // offset 1 and a rectangle of 1, 1, width-2, height-2, so a pen centred on the path stays
        // inside the client area.
        float thickness = Math.Max(_borderThickness, 1f);
        float offset = thickness / 2f;
        RectangleF rect = new RectangleF(offset, offset, ClientSize.Width - thickness, ClientSize.Height - thickness);

        if (_underline)
        {
            using (SolidBrush backBrush = new SolidBrush(back))
                g.FillRectangle(backBrush, ClientRectangle);
        }
        else
        {
            using (GraphicsPath path = GetRoundedRectangle(rect, _borderRadius))
            using (SolidBrush backBrush = new SolidBrush(back))
                g.FillPath(backBrush, path);
        }

        // text, selection and placeholder, clipped to the padded content area
        GraphicsState content = g.Save();
        // Selection and text are clipped to the padded content area, so scrolled text never draws
        // over the padding or the border.
        g.SetClip(new Rectangle(_padLeft, 0, ContentWidth, ClientSize.Height));
        // The selection band is filled before the text so the text draws on top of it.
        DrawSelection(g);
        DrawTextContent(g, fore);
        g.Restore(content);

        if (_borderThickness > 0f)
        {
            using (Pen pen = new Pen(border, _borderThickness))
            {
                if (_underline)
                {
                    // The line is centred half its thickness above the bottom edge, so it stays
                    // fully visible.
                    float y = ClientSize.Height - offset;
                    g.DrawLine(pen, 0f, y, ClientSize.Width, y);
                }
                else
                {
                    using (GraphicsPath path = GetRoundedRectangle(rect, _borderRadius))
                        g.DrawPath(pen, path);
                }
            }
        }

        // The caret is placed after painting, using the scroll and alignment this paint used.
        UpdateSystemCaret();
    }

    private Color CurrentBackColor
    {
        get
        {
            // Priority for the fill: disabled, read-only, focused, hovered, then the normal
            // BackColor.
            if (!Enabled) return DisabledBackColor;
            if (_readOnly) return ReadOnlyBackColor;
            if (Focused) return FocusBackColor;
            return _hovered ? HoverBackColor : BackColor;
        }
    }

    private Color CurrentBorderColor
    {
        get
        {
            if (!Enabled) return DisabledBorderColor;
            // For the border, focus ranks above read-only, unlike the fill, so a focused read-only
            // box shows the focus border on the read-only background.
            if (Focused) return FocusBorderColor;
            if (_readOnly) return ReadOnlyBorderColor;
            if (_hovered) return HoverBorderColor;
            return BorderColor;
        }
    }

    private bool SelectionVisible
    {
        get
        {
            if (SelectionLength == 0) return false;
            // An unfocused selection is drawn only when HideSelection is false.
            if (!Focused && HideSelection) return false;
            return true;
        }
    }

    private Rectangle SelectionRectangle
    {
        get
        {
            int[] offsets = Offsets;
            int start = SelectionStart;
            int end = start + SelectionLength;
            int x1 = TextOriginX + offsets[Clamp(start, 0, offsets.Length - 1)] - _scroll;
            int x2 = TextOriginX + offsets[Clamp(end, 0, offsets.Length - 1)] - _scroll;
            // The band is at least 1 pixel wide and one line tall, starting at the vertically
            // centred text top.
            return new Rectangle(x1, TextTop, Math.Max(1, x2 - x1), LineHeight);
        }
    }

    private void DrawSelection(Graphics g)
    {
        if (!SelectionVisible) return;

        // Without focus, the selection is drawn in the inactive colour.
        using (SolidBrush brush = new SolidBrush(Focused ? SelectionBackColor : InactiveSelectionBackColor))
            g.FillRectangle(brush, SelectionRectangle);
    }

    /// <summary>
    /// Draws the text, or the placeholder when empty. With a visible selection the text is drawn
    /// twice: clipped outside the selection band in the normal colour, and inside it in the
    /// selection colour while focused.
    /// </summary>
    private void DrawTextContent(Graphics g, Color fore)
    {
        string text = DisplayText;
        if (text.Length == 0)
        {
            DrawPlaceholder(g);
            return;
        }

        // Text is drawn from its scrolled origin and may extend past the content area; the clip
        // set in OnPaint cuts it off.
        Point origin = new Point(TextOriginX - _scroll, TextTop);
        if (!SelectionVisible)
        {
            TextRenderer.DrawText(g, text, Font, origin, fore, DrawFlags);
            return;
        }

        Rectangle band = SelectionRectangle;

        GraphicsState state = g.Save();
        // The first pass draws everything outside the band in the normal colour; the second draws
        // inside it in the selection colour, so characters are never drawn twice in one spot.
        g.ExcludeClip(band);
        TextRenderer.DrawText(g, text, Font, origin, fore, DrawFlags);
        g.Restore(state);

        state = g.Save();
        g.IntersectClip(band);
        // Unfocused selections keep the normal text colour over the inactive band.
        TextRenderer.DrawText(g, text, Font, origin, Focused ? SelectionForeColor : fore, DrawFlags);
        g.Restore(state);
    }

    private void DrawPlaceholder(Graphics g)
    {
        // The hint is drawn only for empty text, and can be suppressed while focused.
        if (string.IsNullOrEmpty(_placeholder)) return;
        if (Focused && !PlaceholderWhileFocused) return;

        // The hint is laid out in the unscrolled content area and ends with an ellipsis if it is
        // too wide, unlike real text, which scrolls.
        Rectangle layout = new Rectangle(_padLeft, TextTop, ContentWidth, LineHeight);
        TextFormatFlags hintFlags = DrawFlags | TextFormatFlags.EndEllipsis;
        switch (_align)
        {
            case HorizontalAlignment.Right: hintFlags |= TextFormatFlags.Right; break;
            case HorizontalAlignment.Center: hintFlags |= TextFormatFlags.HorizontalCenter; break;
        }
        TextRenderer.DrawText(g, _placeholder, Font, layout, PlaceholderColor, hintFlags);
    }

    private GraphicsPath GetRoundedRectangle(RectangleF rect, float radius)
    {
        GraphicsPath path = new GraphicsPath();
        if (radius <= 0f)
        {
            path.AddRectangle(rect);
            return path;
        }

        // Each corner is a quarter arc in a square of twice the radius; radius 3 gives 6×6
        // squares. The arcs run clockwise from the top-left, and CloseFigure adds the left edge.
        float d = radius * 2f;
        path.AddArc(rect.X, rect.Y, d, d, 180f, 90f);
        path.AddArc(rect.Right - d, rect.Y, d, d, 270f, 90f);
        path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0f, 90f);
        path.AddArc(rect.X, rect.Bottom - d, d, d, 90f, 90f);
        path.CloseFigure();
        return path;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The caret is destroyed before the timer, menu and tooltip are released.
            DestroySystemCaret();
            if (_dragScrollTimer != null) _dragScrollTimer.Dispose();
            if (_builtInMenu != null) _builtInMenu.Dispose();
            if (_toolTip != null)
            {
                // RemoveAll detaches the tooltip from this control before the ToolTip itself is
                // disposed.
                _toolTip.RemoveAll();
                _toolTip.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// One undo/redo state: the text plus both ends of the selection. It is a struct, so each stack
    /// entry holds its own copy of the indices.
    /// </summary>
    private struct Snapshot
    {
        public string Text;
        public int Caret;
        public int Anchor;
    }
}
