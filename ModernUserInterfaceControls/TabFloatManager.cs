/*
 * Moves tab pages between a split tab grid and one floating window per page, and back again.
 * Float, FloatAt, FloatAll and ApplyLayout pass pages through MoveToWindow. Dock, DockAt, DockAll,
 * Release and window closing pass them back through DetachFromWindow and MoveToHost. These steps
 * keep shared dictionaries in step: pages now floating, reusable windows per page, the section
 * each page returns to, and window bounds remembered by page name. Batch scopes group the changes
 * so FloatingStateChanged fires once, after the outermost batch ends. Mouse handlers on each grid
 * section turn a tab drag into a float outside the owner or a grid drop inside it, and windows
 * floated before the owner is first shown wait until it is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// 그리드 탭을 별도 창으로 띄우거나 다시 그리드에 넣는 관리자.
/// </summary>
public class TabFloatManager
{
    #region Win32

    // 탭을 옮기는 동안 그리드의 다시 그리기를 멈춥니다.
    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Sent with wParam 0 to stop the grid repainting and with 1 to turn painting back on; only
    /// SuspendHostRedraw uses it.
    /// </summary>
    private const int WM_SETREDRAW = 11;

    // 창 클래스의 아이콘 설정
    [DllImport("user32.dll", EntryPoint = "SetClassLong")]
    private static extern uint SetClassLong32(IntPtr hWnd, int index, int value);
    /// <summary>
    /// SetClassIcon chooses between this entry point and SetClassLong by process bitness, because
    /// 32-bit user32 exports only SetClassLong.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetClassLongPtr")]
    private static extern IntPtr SetClassLongPtr64(IntPtr hWnd, int index, IntPtr value);

    /// <summary>
    /// Class-long indexes for the large icon and the small icon; SetOwnerClassIcon sets both to the
    /// same handle.
    /// </summary>
    private const int GCL_HICON = -14;
    private const int GCL_HICONSM = -34;

    // 띄운 창을 맨 위로 올리기 위한 호출
    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
                                            int x, int y, int cx, int cy, uint flags);

    /// <summary>
    /// Flag set for SetWindowPos that keeps position and size and does not activate, so HWND_TOP
    /// changes only the z-order.
    /// </summary>
    private const uint SWP_NOSIZE = 0x0001;
    private const uint SWP_NOMOVE = 0x0002;
    private const uint SWP_NOACTIVATE = 0x0010;
    private static readonly IntPtr HWND_TOP = IntPtr.Zero;

    #endregion

    #region 상태

    // 새 창이 조금씩 아래·오른쪽으로 어긋나 열리는 간격
    private const int CascadeOffset = 30;

    // 창을 새로 열 때 기본 클라이언트 크기
    public static readonly Size DefaultClientSize = new Size( 772, 434 );

    // 지금 떠 있는 페이지와 그 창
    private readonly Dictionary<TabPage, FloatingTabForm> _floating =
        new Dictionary<TabPage, FloatingTabForm>();

    // 페이지별 창은 한 번 만들면 다시 씁니다
    private readonly Dictionary<TabPage, FloatingTabForm> _windows =
        new Dictionary<TabPage, FloatingTabForm>();

    // 페이지 이름별로 기억한 창 자리
    private readonly Dictionary<string, FloatingLayoutEntry> _rememberedBounds =
        new Dictionary<string, FloatingLayoutEntry>();

    // 떼어 낸 페이지가 돌아갈 분할 영역
    private readonly Dictionary<TabPage, int> _dockSections =
        new Dictionary<TabPage, int>();

    // 소유 창이 보이기 전에 띄운 창은 소유 창이 보일 때 엽니다
    private readonly List<FloatingTabForm> _showWhenOwnerShown =
        new List<FloatingTabForm>();

    // 드래그 시작 전의 커서 모양 ( 끝나면 되돌립니다 )
    private Cursor _cursorBeforeDrag;

    #endregion

    #region 생성

    /// <summary>
    /// Needs a grid whose Sections are already built, because only the sections present now get
    /// their handlers. pageOrder supplies the order for every page list this class returns.
    /// </summary>
    public TabFloatManager( TabGrid grid, IList<TabPage> pageOrder, Form owner )
    {
        _grid = grid;
        _pageOrder = pageOrder;
        _owner = owner;

        foreach ( TabControl section in _grid.Sections )
        {
            // Keeps _activePagesCache current when the grid adds or removes pages itself, not only
            // when this class moves them.
            section.ControlAdded += new ControlEventHandler( ( s, e ) => RefreshActivePages() );
            section.ControlRemoved += new ControlEventHandler( ( s, e ) => RefreshActivePages() );
            section.MouseDown += new MouseEventHandler( Section_MouseDown );
            section.MouseMove += new MouseEventHandler( Section_MouseMove );
            section.MouseUp += new MouseEventHandler( Section_MouseUp );
            section.MouseCaptureChanged += new EventHandler( Section_MouseCaptureChanged );
        }

        // Fills the cache now so ActivePages never returns null before the first change.
        RefreshActivePages();

        // Shown fires only the first time a form is displayed, so an owner that is already visible
        // must count as shown, or queued windows would never open.
        _ownerShown = owner.Visible && owner.IsHandleCreated;
        owner.Shown += new EventHandler( Owner_Shown );

        // The class icon needs a window handle, so the call waits for HandleCreated if there is
        // none yet.
        if ( owner.IsHandleCreated )
            SetOwnerClassIcon();
        else
            owner.HandleCreated += new EventHandler( ( s, e ) => SetOwnerClassIcon() );
    }

    private readonly TabGrid _grid;
    private readonly IList<TabPage> _pageOrder;
    private readonly Form _owner;

    /// <summary>
    /// Raised at most once per outermost batch, and only when a float, dock or layout step set
    /// _stateChangedPending.
    /// </summary>
    public event EventHandler FloatingStateChanged;
    /// <summary>
    /// Each floating window forwards its KeyDown here, with that window as sender.
    /// </summary>
    public event KeyEventHandler FloatingKeyDown;

    /// <summary>
    /// Windows read this property on every key, so replacing it also affects windows that already
    /// exist; null counts as not handled.
    /// </summary>
    public Func<Keys, bool> CommandKeyHandler { get; set; }

    #endregion

    #region 창 일괄 처리

    /// <summary>그리드의 페이지와 떼어 낸 페이지 목록 캐시 ( 컨트롤이 추가/삭제될 때 갱신 )</summary>
    private volatile TabPage[] _activePagesCache;

    private int _batchDepth;               // 일괄 처리의 중첩 수
    private bool _stateChangedPending;     // 일괄 처리 안에서 상태가 바뀌었는지
    private bool _ownerShown;              // 소유 창이 이미 보였는지

    /// <summary>떼기/붙이기/이동을 일괄 처리로 묶어 FloatingStateChanged 를 한 번만 내보냅니다</summary>
    private IDisposable BeginBatch()
    {
        // Every call must be disposed exactly once. Nesting example: Dock inside a closing
        // handler's batch takes depth 1 to 2; its dispose returns depth to 1 and no event fires
        // until the outer scope ends.
        _batchDepth++;
        _grid.BeginUpdate();

        return new Scope( () =>
        {
            _batchDepth--;
            _grid.EndUpdate();

            // The flag is cleared before the event is raised, so a handler that starts a new batch
            // begins with nothing pending.
            if ( _batchDepth == 0 && _stateChangedPending )
            {
                _stateChangedPending = false;

                if ( FloatingStateChanged != null )
                    FloatingStateChanged( this, EventArgs.Empty );
            }
        } );
    }

    /// <summary>그리드의 다시 그리기를 멈추고, 끝나면 다시 켜서 전체를 다시 그립니다</summary>
    private IDisposable SuspendHostRedraw()
    {
        // With no handle there is no window to message; the flag makes the restore match what was
        // actually switched off.
        bool redrawOff = _grid.IsHandleCreated;

        if ( redrawOff )
            SendMessage( _grid.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero );

        return new Scope( () =>
        {
            if ( redrawOff )
            {
                // Changes made while painting was off were never drawn, so Invalidate(true)
                // repaints the grid and all its children.
                SendMessage( _grid.Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero );
                _grid.Invalidate( true );
            }
        } );
    }

    /// <summary>
    /// Turns a cleanup action into an IDisposable so that a using block always runs it, even when
    /// an exception is thrown.
    /// </summary>
    private sealed class Scope : IDisposable
    {
        private Action _onDispose;

        public Scope( Action onDispose )
        {
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            // The action is cleared before it runs, so a second Dispose, or a re-entrant one from
            // inside the action, does nothing.
            Action onDispose = _onDispose;
            _onDispose = null;

            if ( onDispose != null )
                onDispose();
        }
    }

    #endregion

    #region 상태 조회

    public bool HasFloatingPages { get { return _floating.Count > 0; } }

    /// <summary>떼어 낸 페이지 목록 ( 페이지 순서 기준 )</summary>
    public IList<TabPage> FloatingPages
    {
        // Ordered by _pageOrder, not by the order pages were floated. A floating page missing from
        // _pageOrder is not listed.
        get { return _pageOrder.Where( p => _floating.ContainsKey( p ) ).ToList(); }
    }

    public bool IsFloating( TabPage page ) { return page != null && _floating.ContainsKey( page ); }

    public FloatingTabForm GetFloatingForm( TabPage page )
    {
        if ( page == null )
            return null;

        FloatingTabForm window;
        // Returns null for a docked page.
        _floating.TryGetValue( page, out window );
        return window;
    }

    /// <summary>떼어 낸 페이지가 돌아갈 분할 영역 ( 떠 있지 않으면 -1 )</summary>
    public int GetDockSection( TabPage page )
    {
        int section;
        // Returns -1 for docked pages even when an old section entry is still stored, since
        // _dockSections is never cleared.
        return IsFloating( page ) && _dockSections.TryGetValue( page, out section ) ? section : -1;
    }

    /// <summary>페이지에 대해 기억한 창 자리 ( 없으면 null )</summary>
    public FloatingLayoutEntry GetRememberedBounds( TabPage page )
    {
        FloatingLayoutEntry entry;
        // Keyed by page name, so pages with the same Name share one remembered entry.
        _rememberedBounds.TryGetValue( page.Name, out entry );
        return entry;
    }

    /// <summary>그리드에 있는 페이지 + 떼어 낸 페이지</summary>
    public IList<TabPage> ActivePages() { return _activePagesCache; }

    private void RefreshActivePages()
    {
        // Docked pages in section order, then floating pages in page order. A new array is built
        // each time, so a caller holding an old array keeps a stable snapshot.
        _activePagesCache = _grid.Sections
                                 .SelectMany( s => s.Controls.OfType<TabPage>() )
                                 .Concat( FloatingPages )
                                 .ToArray();
    }

    #endregion

    #region 떼기

    /// <summary>떨어진 자리에서 창 왼쪽 위까지의 간격</summary>
    private static readonly Size DropCursorOffset = new Size( 80, 12 );

    /// <summary>탭을 별도 창으로 전환 ( bounds = 화면 좌표, 없으면 기억한 자리나 기본 자리 )</summary>
    public FloatingTabForm Float( TabPage page, Rectangle? bounds = null, bool maximized = false )
    {
        // A page that is already floating returns its window. A page in neither the grid nor a
        // window, such as one that was released, gets null.
        if ( page == null || _floating.ContainsKey( page ) || _grid.SectionIndexOf( page ) < 0 )
            return GetFloatingForm( page );

        FloatingTabForm window;

        using ( BeginBatch() )
        {
            // Explicit bounds are used only if they overlap some screen's working area. Otherwise
            // remembered bounds on the owner's screen are used, or a default cascaded by the
            // number of open windows (two open windows give an offset of 90).
            FloatingLayoutEntry placement = bounds.HasValue && IsOnScreen( bounds.Value )
                ? new FloatingLayoutEntry( page.Name, bounds.Value, maximized )
                : RememberedOrDefault( page, _floating.Count );

            window = MoveToWindow( page, placement );
            ShowFloatingForm( window );
        }

        // Runs after the batch ends, so FloatingStateChanged has already been raised when the
        // z-order work is posted.
        BringToFrontLater( new[] { window } );
        return window;
    }

    /// <summary>소유 창 밖의 화면 좌표에 탭을 별도 창으로 엽니다</summary>
    public FloatingTabForm FloatAt( TabPage page, Point screenPoint )
    {
        // A point over the owner means a drop onto the owner, so no window is opened.
        if ( page == null || _owner.Bounds.Contains( screenPoint ) )
            return null;

        return Float( page, DropBounds( page, screenPoint ) );
    }

    // 떨어진 자리에 창이 열립니다. 크기는 기억한 크기, 없으면 기본 크기입니다.
    private Rectangle DropBounds( TabPage page, Point screenPoint )
    {
        // Uses the working area of the screen under the point, which may differ from the owner's
        // screen.
        Rectangle area = Screen.FromPoint( screenPoint ).WorkingArea;

        FloatingLayoutEntry remembered = GetRememberedBounds( page );
        Size size = remembered != null ? remembered.Bounds.Size : DefaultWindowSize( page, area );

        // Example: a drop at (500,300) puts the top-left at (420,288); KeepInside then pulls it
        // back inside the working area.
        var bounds = new Rectangle( screenPoint - DropCursorOffset, size );
        return KeepInside( bounds, area );
    }

    /// <summary>모든 탭을 각각 새 창으로 전환</summary>
    public void FloatAll()
    {
        // Copied first because MoveToWindow removes each page from the grid during the loop.
        List<TabPage> targets = _grid.DockedPages.ToList();

        if ( targets.Count == 0 )
            return;

        var opened = new List<FloatingTabForm>();

        using ( BeginBatch() )
        {
            using ( SuspendHostRedraw() )
            {
                // Numbering starts after the windows already open and moves on only when default
                // bounds are used. With one window open, three pages that have no memory get
                // indexes 1, 2 and 3, which means offsets of 60, 90 and 120.
                int cascade = _floating.Count;

                foreach ( TabPage page in targets )
                {
                    FloatingLayoutEntry remembered = RememberedOnOwnerScreen( page );

                    var entry = remembered ??
                        new FloatingLayoutEntry( page.Name, DefaultBounds( page, cascade++ ), false );

                    opened.Add( MoveToWindow( page, entry ) );
                }
            }

            // Windows are shown after grid painting resumes, but still inside the batch.
            foreach ( FloatingTabForm form in opened )
                ShowFloatingForm( form );
        }

        BringToFrontLater( opened );
    }

    // 기억한 자리가 소유 창과 같은 화면에 있을 때만 씁니다
    private FloatingLayoutEntry RememberedOnOwnerScreen( TabPage page )
    {
        FloatingLayoutEntry remembered = GetRememberedBounds( page );

        // Bounds remembered on another screen are ignored, so a new window opens near the owner.
        return remembered != null && IsOnOwnerScreen( remembered.Bounds ) ? remembered : null;
    }

    private FloatingLayoutEntry RememberedOrDefault( TabPage page, int cascadeIndex )
    {
        return RememberedOnOwnerScreen( page ) ??
               new FloatingLayoutEntry( page.Name, DefaultBounds( page, cascadeIndex ), false );
    }

    /// <summary>페이지를 지정 자리의 창으로 옮김</summary>
    private FloatingTabForm MoveToWindow( TabPage page, FloatingLayoutEntry placement )
    {
        // 다시 붙일 때 같은 분할 영역으로 돌아갑니다
        _dockSections[page] = _grid.SectionIndexOf( page );
        // The section index must be read before RemoveTab, because after removal SectionIndexOf no
        // longer finds the page.
        _grid.RemoveTab( page );

        FloatingTabForm window = GetOrCreateWindow( page );
        // Setting Normal before Bounds makes the placement the restored rectangle, so maximizing
        // afterwards restores to it.
        window.WindowState = FormWindowState.Normal;
        window.Bounds = placement.Bounds;

        if ( placement.Maximized )
            window.WindowState = FormWindowState.Maximized;

        window.AttachPage();

        // Adding to _floating must come before RefreshActivePages, which reads FloatingPages.
        _floating[page] = window;
        RefreshActivePages();
        _stateChangedPending = true;
        return window;
    }

    /// <summary>어느 화면의 작업 영역과라도 겹치는지</summary>
    protected virtual bool IsOnScreen( Rectangle bounds )
    {
        // Any overlap counts, so a window mostly off-screen still passes.
        return Screen.AllScreens.Any( s => s.WorkingArea.IntersectsWith( bounds ) );
    }

    /// <summary>소유 창과 같은 화면에 있는지</summary>
    protected virtual bool IsOnOwnerScreen( Rectangle bounds )
    {
        // Screen.FromRectangle picks the screen with the largest overlap, so a window spanning two
        // screens belongs to one of them.
        return Screen.FromRectangle( bounds ).Equals( Screen.FromControl( _owner ) );
    }

    // 소유 창이 아직 보이지 않았으면 보일 때까지 미룹니다
    protected virtual void ShowFloatingForm( FloatingTabForm form )
    {
        if ( !_ownerShown )
        {
            // Queued forms open in Owner_Shown.
            _showWhenOwnerShown.Add( form );
            return;
        }

        if ( !form.Visible )
            form.Show();
    }

    /// <summary>창은 없애지 않고 숨기기만 합니다</summary>
    protected virtual void HideFloatingForm( FloatingTabForm form )
    {
        // Dropping the form from the queue stops a page docked before the owner appears from
        // opening later.
        _showWhenOwnerShown.Remove( form );
        form.Hide();
    }

    private void Owner_Shown( object sender, EventArgs e )
    {
        _ownerShown = true;

        foreach ( FloatingTabForm form in _showWhenOwnerShown )
        {
            // A queued window whose page has been docked again meanwhile stays hidden.
            if ( IsFloating( form.Page ) )
                ShowFloatingForm( form );
        }

        _showWhenOwnerShown.Clear();
    }

    /// <summary>소유 창의 아이콘을 창 클래스에 설정</summary>
    private void SetOwnerClassIcon()
    {
        // Without an owner icon the class keeps its current icons.
        Icon icon = _owner.Icon;

        if ( icon == null )
            return;

        SetClassIcon( _owner.Handle, GCL_HICON, icon.Handle );
        SetClassIcon( _owner.Handle, GCL_HICONSM, icon.Handle );
    }

    private static void SetClassIcon( IntPtr hWnd, int index, IntPtr icon )
    {
        // An IntPtr of 8 bytes means a 64-bit process.
        if ( IntPtr.Size == 8 )
            SetClassLongPtr64( hWnd, index, icon );
        else
            SetClassLong32( hWnd, index, icon.ToInt32() );
    }

    #endregion

    #region 창 순서

    // 띄운 창들을 나중에 맨 위로 올리고 마지막 창을 활성화합니다
    protected virtual void BringToFrontLater( IList<FloatingTabForm> forms )
    {
        // BeginInvoke needs the owner's handle; without one, the reordering and activation are
        // skipped.
        if ( forms.Count == 0 || !_owner.IsHandleCreated )
            return;

        // Posted to the owner's message queue, so it runs after the current work, once the windows
        // have been shown.
        _owner.BeginInvoke( new Action( () =>
        {
            foreach ( FloatingTabForm form in forms )
            {
                // Each later form is placed above the earlier ones, so the list order becomes the
                // stacking order, bottom to top.
                if ( form.Visible && form.IsHandleCreated )
                    SetWindowPos( form.Handle, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE );
            }

            // The last form in the list is activated, and only if it is visible.
            FloatingTabForm last = forms[forms.Count - 1];

            if ( last.Visible )
                last.Activate();
        } ) );
    }

    #endregion

    #region 붙이기

    /// <summary>떼어 낸 페이지를 원래 분할 영역으로 돌려 놓고 선택합니다</summary>
    public void Dock( TabPage page )
    {
        if ( !IsFloating( page ) )
            return;

        // Dock also runs from FloatingForm_FormClosing, where it may nest inside another batch.
        using ( BeginBatch() )
        using ( SuspendHostRedraw() )
            MoveToHost( page, true );
    }

    /// <summary>화면 좌표 아래의 분할 영역에 페이지를 붙입니다</summary>
    public bool DockAt( TabPage page, Point screenPoint )
    {
        // The section comes from the pointer position. A point outside any section, or an owner
        // that is hidden or minimized, gives -1 and nothing docks.
        int section = DockSectionAt( screenPoint );

        if ( !IsFloating( page ) || section < 0 )
            return false;

        // Overwrites the stored return section so Dock inserts the page where it was dropped.
        _dockSections[page] = section;
        Dock( page );
        return true;
    }

    /// <summary>떼어 낸 페이지를 모두 그리드로 돌려 놓습니다</summary>
    public void DockAll()
    {
        // A snapshot is needed because MoveToHost removes each page from _floating.
        List<TabPage> pages = FloatingPages.ToList();

        if ( pages.Count == 0 )
            return;

        using ( BeginBatch() )
        using ( SuspendHostRedraw() )
        {
            foreach ( TabPage page in pages )
                MoveToHost( page, select: false );
        }
    }

    /// <summary>페이지를 창에서 떼어 내고 창을 숨깁니다 ( 그리드에는 넣지 않습니다 )</summary>
    public void Release( TabPage page )
    {
        if ( !IsFloating( page ) )
            return;

        // The page ends up neither docked nor floating. Its return section stays stored, and Float
        // refuses it until the grid holds it again.
        using ( BeginBatch() )
            HideFloatingForm( DetachFromWindow( page ) );
    }

    /// <summary>소유 창 위의 분할 영역 ( 소유 창이 보이지 않으면 -1 )</summary>
    private int DockSectionAt( Point screenPoint )
    {
        // A hidden or minimized owner cannot take a drop.
        if ( !_owner.Visible || _owner.WindowState == FormWindowState.Minimized )
            return -1;

        return _grid.DockSectionAt( screenPoint );
    }

    /// <summary>제목줄을 끄는 동안 놓일 곳 표시</summary>
    private void FloatingForm_TitleBarDragging( object sender, EventArgs e )
    {
        var form = (FloatingTabForm)sender;
        int section = DockSectionAt( Cursor.Position );

        if ( section < 0 )
        {
            HideDragPreview();
            return;
        }

        // Section bounds are in grid client coordinates and become screen coordinates for the
        // preview.
        ShowDragPreview( form.Page, _grid.RectangleToScreen( _grid.SectionBounds( _grid.Mode )[section] ) );
    }

    /// <summary>제목줄을 소유 창 위에 놓으면 그 분할 영역에 붙입니다</summary>
    private void FloatingForm_TitleBarDropped( object sender, EventArgs e )
    {
        var form = (FloatingTabForm)sender;
        HideDragPreview();
        TabPage page = form.Page;

        // Pages that are no longer floating and drops outside any section leave the window where
        // it was dropped.
        if ( DockSectionAt( Cursor.Position ) < 0 || !IsFloating( page ) )
            return;

        // 드래그 전의 자리를 기억하도록 되돌립니다
        if ( form.WindowState == FormWindowState.Normal )
            form.Bounds = form.BoundsBeforeDrag;

        // DockAt uses the cursor again, so the section is the one under the pointer at release
        // time.
        DockAt( page, Cursor.Position );
    }

    // --- 미리보기 ----------------------------------

    private FloatDragPreview _dragPreview;
    private FloatDragChip _dragChip;

    private void ShowDragChip( TabPage page, Point cursor )
    {
        if ( _dragChip == null )
            _dragChip = new FloatDragChip();

        // The chip is reused, and its caption is set only when the trimmed text changes.
        string caption = page.Text.Trim();

        if ( _dragChip.Caption != caption )
            _dragChip.Caption = caption;

        _dragChip.ShowAt( cursor );
    }

    /// <summary>놓일 자리를 페이지 제목과 함께 표시합니다</summary>
    private void ShowDragPreview( TabPage page, Rectangle bounds )
    {
        if ( _dragPreview == null )
            _dragPreview = new FloatDragPreview();

        _dragPreview.Caption = page.Text.Trim();
        _dragPreview.ShowAt( bounds );
    }

    /// <summary>화면 좌표에 드래그 중인 탭을 놓을 곳 ( 없으면 null )</summary>
    private TabGridDrop GridDropAt( Point screenPoint )
    {
        // Reads _dragPage, which is why Section_MouseUp sets that field back for a moment.
        return _grid.GetDrop( _dragPage, _grid.PointToClient( screenPoint ) );
    }

    private void HideDragPreview()
    {
        if ( _dragPreview != null && _dragPreview.Visible )
            _dragPreview.Hide();
    }

    #endregion

    #region 드래그로 떼기

    private TabControl _dragSection;               // 드래그를 시작한 분할 영역
    private TabPage _dragPage;                     // 드래그 중인 탭 (없으면 null)
    private Point _dragStart;                      // 버튼을 누른 자리
    /// <summary>
    /// Becomes true only after the pointer leaves the drag-size rectangle.
    /// </summary>
    private bool _dragging;

    private void Section_MouseDown( object sender, MouseEventArgs e )
    {
        var section = (TabControl)sender;

        _dragSection = section;
        // A non-left button, or a press outside every tab header, stores null, so
        // Section_MouseMove ignores the moves.
        _dragPage = e.Button == MouseButtons.Left ? PageAt( section, e.Location ) : null;
        _dragStart = e.Location;
    }

    private void Section_MouseMove( object sender, MouseEventArgs e )
    {
        // Moves from other sections or without the left button held are ignored.
        if ( _dragPage == null || sender != _dragSection || ( e.Button & MouseButtons.Left ) == 0 )
            return;

        if ( !_dragging )
        {
            // 시스템 드래그 크기를 넘어야 드래그를 시작합니다
            Size threshold = SystemInformation.DragSize;

            // A rectangle of the system drag size, centred on the press point. With a 4x4 size and
            // a press at (100,50) it is (98,48,4,4), so a move to (101,49) does not start a drag.
            var moved = new Rectangle( _dragStart.X - threshold.Width / 2,
                                       _dragStart.Y - threshold.Height / 2,
                                       threshold.Width, threshold.Height );

            if ( moved.Contains( e.Location ) )
                return;

            _dragging = true;
            // The cursor is saved before it is changed so EndDrag can restore it. Capture keeps
            // mouse events coming to this section once the pointer leaves it.
            _cursorBeforeDrag = _dragSection.Cursor;
            _dragSection.Capture = true;
            _dragSection.Cursor = Cursors.SizeAll;
        }

        Point cursor = Cursor.Position;
        Cursor.Current = Cursors.SizeAll;

        // --- 놓일 자리 표시 ---

        Rectangle? previewBounds = null;

        // Outside the owner, the preview shows where FloatAt would open the window. Inside, it
        // shows the grid target, or nothing if there is none.
        if ( !_owner.Bounds.Contains( cursor ) )
        {
            // 소유 창 밖 : 새 창이 열릴 자리
            previewBounds = DropBounds( _dragPage, cursor );
        }
        else
        {
            // 소유 창 안 : 그리드에 놓일 자리
            TabGridDrop drop = GridDropAt( cursor );

            if ( drop != null )
                previewBounds = _grid.RectangleToScreen( drop.Bounds );
        }

        if ( previewBounds.HasValue )
            ShowDragPreview( _dragPage, previewBounds.Value );
        else
            HideDragPreview();

        ShowDragChip( _dragPage, cursor );
    }

    private void Section_MouseUp( object sender, MouseEventArgs e )
    {
        // Both values are read before EndDrag clears them.
        TabPage page = _dragPage;
        bool dragging = _dragging;

        EndDrag();

        // A press and release without passing the threshold is a plain click, so nothing moves.
        if ( !dragging || e.Button != MouseButtons.Left || page == null )
            return;

        Point cursor = Cursor.Position;

        if ( !_owner.Bounds.Contains( cursor ) )
        {
            FloatAt( page, cursor );
            return;
        }

        // 소유 창 안 : 놓을 곳이 있으면 그리드에 놓습니다
        _dragPage = page;
        TabGridDrop drop = GridDropAt( cursor );
        _dragPage = null;

        if ( drop != null )
            _grid.Drop( page, _grid.PointToClient( cursor ) );
    }

    // 캡처를 잃으면 드래그를 끝냅니다
    private void Section_MouseCaptureChanged( object sender, EventArgs e )
    {
        // Runs only when this section has lost capture during a drag, for example to another
        // window.
        if ( _dragging && sender == _dragSection && !_dragSection.Capture )
            EndDrag();
    }

    private void EndDrag()
    {
        // Cleared even when no drag started, so a click without movement still resets the press.
        _dragPage = null;

        if ( !_dragging )
            return;

        _dragging = false;
        HideDragPreview();

        if ( _dragChip != null && _dragChip.Visible )
            _dragChip.Hide();

        // _dragging is already false here, so the MouseCaptureChanged raised by releasing capture
        // does not end the drag a second time.
        _dragSection.Capture = false;
        _dragSection.Cursor = _cursorBeforeDrag;
    }

    #endregion

    #region 공통

    /// <summary>종료할 때 떼어 낸 페이지를 모두 그리드로 돌리고 창을 정리합니다</summary>
    public void DockAllForShutdown()
    {
        // Uses grid updates but no batch, so this method raises no FloatingStateChanged. Windows
        // are disposed afterwards rather than hidden.
        _grid.BeginUpdate();

        foreach ( TabPage page in FloatingPages )
        {
            DetachFromWindow( page );
            _grid.InsertTab( page, DockSectionOf( page ), false );
        }

        _grid.EndUpdate();

        // Disposes every window ever created, including hidden ones kept for reuse.
        foreach ( FloatingTabForm window in _windows.Values )
            window.Dispose();

        _windows.Clear();
        _showWhenOwnerShown.Clear();

        if ( _dragPreview != null )
        {
            _dragPreview.Dispose();
            _dragPreview = null;
        }

        if ( _dragChip != null )
        {
            _dragChip.Dispose();
            _dragChip = null;
        }
    }

    public IList<FloatingLayoutEntry> GetLayout()
    {
        // 떠 있는 창의 현재 자리를 기억한 뒤 페이지 순서대로 돌려줍니다
        foreach ( TabPage page in FloatingPages )
            RememberBounds( page, _floating[page] );

        var result = new List<FloatingLayoutEntry>();

        foreach ( TabPage page in _pageOrder )
        {
            FloatingLayoutEntry entry;

            // Docked pages with remembered bounds are included with Floating false, so their last
            // window position is kept.
            if ( _rememberedBounds.TryGetValue( page.Name, out entry ) )
                result.Add( new FloatingLayoutEntry( entry.PageName, entry.Bounds, entry.Maximized, IsFloating( page ) ) );
        }

        return result;
    }

    /// <summary>저장된 배치를 적용합니다</summary>
    public void ApplyLayout( IEnumerable<FloatingLayoutEntry> layout )
    {
        var opened = new List<FloatingTabForm>();

        using ( BeginBatch() )
        {
            using ( SuspendHostRedraw() )
            {
                // Every floating page is docked first; the bounds this remembers are then wiped by
                // the Clear that follows.
                foreach ( TabPage page in FloatingPages )
                    MoveToHost( page, select: false );

                _rememberedBounds.Clear();

                foreach ( FloatingLayoutEntry entry in layout )
                {
                    // Entries whose name matches no page are skipped. A later entry with the same
                    // name replaces the earlier one.
                    TabPage page = _pageOrder.FirstOrDefault( p => p.Name == entry.PageName );

                    if ( page == null )
                        continue;

                    _rememberedBounds[page.Name] = entry;

                    // Only pages still in the grid are floated, which leaves released pages alone.
                    if ( !entry.Floating || _grid.SectionIndexOf( page ) < 0 )
                        continue;

                    // Saved bounds that overlap no screen fall back to a default cascade position.
                    FloatingLayoutEntry placement = IsOnScreen( entry.Bounds ) ? entry :
                        new FloatingLayoutEntry( page.Name, DefaultBounds( page, _floating.Count ), false );

                    opened.Add( MoveToWindow( page, placement ) );
                }
            }

            foreach ( FloatingTabForm form in opened )
                ShowFloatingForm( form );
        }
    }

    /// <summary>기억한 자리를 지우고 떠 있는 창을 기본 자리로 옮깁니다</summary>
    public void ResetLayout()
    {
        using ( BeginBatch() )
        {
            // 떠 있지 않은 페이지의 기억만 지웁니다
            List<string> names = _rememberedBounds.Keys.ToList();

            foreach ( string name in names )
            {
                // Names with no matching page give null, which IsFloating treats as not floating,
                // so those entries are removed too.
                TabPage page = _pageOrder.FirstOrDefault( p => p.Name == name );

                if ( !IsFloating( page ) )
                    _rememberedBounds.Remove( name );
            }

            int index = 0;

            // Cascade indexes start at 0 in page order, so the second floating window sits at
            // offset 60. Its memory is refreshed only on the next detach or GetLayout.
            foreach ( TabPage page in FloatingPages )
            {
                FloatingTabForm window = _floating[page];
                window.WindowState = FormWindowState.Normal;
                window.Bounds = DefaultBounds( page, index++ );
            }

            // Marked changed even when nothing was floating.
            _stateChangedPending = true;
        }

        BringToFrontLater( FloatingPages.Select( p => _floating[p] ).ToList() );
    }

    #endregion

    #region 창 관리

    /// <summary>페이지를 창에서 떼어 그리드에 넣고 창을 숨깁니다</summary>
    private void MoveToHost( TabPage page, bool select )
    {
        // The window is detached before the page is inserted; a page with no stored section goes
        // to section 0.
        FloatingTabForm window = DetachFromWindow( page );
        _grid.InsertTab( page, DockSectionOf( page ), select );
        HideFloatingForm( window );
    }

    private int DockSectionOf( TabPage page )
    {
        int section;
        return _dockSections.TryGetValue( page, out section ) ? section : 0;
    }

    /// <summary>페이지당 창 1 개 : 만들어진 창은 지우지 않고 Hide/Show</summary>
    private FloatingTabForm GetOrCreateWindow( TabPage page )
    {
        FloatingTabForm window;

        // 최소화된 채 남은 창은 버리고 새로 만듭니다
        if ( _windows.TryGetValue( page, out window ) && !window.IsDisposed && window.WindowState == FormWindowState.Minimized )
            window.Dispose();

        // Creates a window when there is none or the stored one was disposed, and wires its
        // handlers only at that point.
        if ( !_windows.TryGetValue( page, out window ) || window.IsDisposed )
        {
            window = new FloatingTabForm( page, _owner );
            // Reads the manager's property on each key rather than copying it now.
            window.CommandKeyHandler = keyData => CommandKeyHandler != null && CommandKeyHandler( keyData );
            window.KeyDown += new KeyEventHandler( ( s, e ) => FloatingKeyDown?.Invoke( s, e ) );
            window.FormClosing += new FormClosingEventHandler( FloatingForm_FormClosing );
            window.TitleBarDragging += new EventHandler( FloatingForm_TitleBarDragging );
            window.TitleBarDropped += new EventHandler( FloatingForm_TitleBarDropped );
            _windows[page] = window;
        }

        return window;
    }

    /// <summary>창의 자리를 기억하고 페이지를 창에서 떼어 냅니다</summary>
    private FloatingTabForm DetachFromWindow( TabPage page )
    {
        // Callers must check IsFloating first, because the indexer throws for a page that is not
        // floating.
        FloatingTabForm window = _floating[page];
        RememberBounds( page, window );
        _floating.Remove( page );
        RefreshActivePages();
        // The bounds are stored before ReleasePage, while the window still holds its position and
        // state.
        window.ReleasePage();
        _stateChangedPending = true;
        return window;
    }

    /// <summary>창의 보통 상태 자리와 최대화 여부를 기억</summary>
    private void RememberBounds( TabPage page, FloatingTabForm form )
    {
        // RestoreBounds keeps the normal-state rectangle of a maximized or minimized window, so
        // restoring later does not reuse the maximized size.
        bool maximized = form.WindowState == FormWindowState.Maximized;

        // 보통 상태가 아니면 RestoreBounds 를 씁니다
        Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
        _rememberedBounds[page.Name] = new FloatingLayoutEntry( page.Name, bounds, maximized );
    }

    private void FloatingForm_FormClosing( object sender, FormClosingEventArgs e )
    {
        var window = (FloatingTabForm)sender;

        // 사용자가 닫으면 창을 닫지 않고 페이지를 그리드로 돌려 놓습니다
        if ( e.CloseReason == CloseReason.UserClosing )
        {
            // Closing by the user becomes a dock and the window is kept for reuse.
            e.Cancel = true;
            Dock( window.Page );
        }
        else if ( IsFloating( window.Page ) )
        {
            // For other close reasons the close goes ahead, but the page returns to the grid
            // first.
            using ( BeginBatch() )
                MoveToHost( window.Page, select: false );
        }
    }

    /// <summary>새 창의 크기 : 기본 클라이언트 크기에 맞춘 창 크기 ( 작업 영역 이내 )</summary>
    private Size DefaultWindowSize( TabPage page, Rectangle workingArea )
    {
        // Measuring creates and stores the page's window if it does not exist yet, even when the
        // page is not floating.
        Size frame = GetOrCreateWindow( page ).SizeForClientSize( DefaultClientSize );

        // Each side is capped at the working area. For example, a frame 800 wide in an area 600
        // wide gets width 600.
        return new Size( Math.Min( workingArea.Width, frame.Width ),
                         Math.Min( workingArea.Height, frame.Height ) );
    }

    private Rectangle DefaultBounds( TabPage page, int cascadeIndex )
    {
        // Default positions always use the owner's screen, even when the grid is the origin.
        Rectangle area = Screen.FromControl( _owner ).WorkingArea;
        Size size = DefaultWindowSize( page, area );

        // 그리드가 보이면 그리드 왼쪽 위, 아니면 소유 창 위치를 기준으로 합니다
        Point origin = _grid.IsHandleCreated && _grid.Visible
            ? _grid.PointToScreen( Point.Empty )
            : _owner.Location;

        // Index 0 gives an offset of 30 and index 2 gives 90, each on both axes.
        int offset = CascadeOffset * ( cascadeIndex + 1 );

        return KeepInside( new Rectangle( origin.X + offset, origin.Y + offset,
                                          size.Width, size.Height ), area );
    }

    private static Rectangle KeepInside( Rectangle bounds, Rectangle area )
    {
        // Example: area 0 to 1920, X 1800, width 400 gives Min(1800, 1520) = 1520. For a window
        // wider than the area the Max wins, so it starts at the area's left edge.
        int x = Math.Max( area.Left, Math.Min( bounds.X, area.Right - bounds.Width ) );
        int y = Math.Max( area.Top, Math.Min( bounds.Y, area.Bottom - bounds.Height ) );
        return new Rectangle( x, y, bounds.Width, bounds.Height );
    }

    private static TabPage PageAt( TabControl section, Point location )
    {
        for ( int i = 0; i < section.TabCount; i++ )
        {
            // Both the tab rectangles and the mouse location are in the section's client
            // coordinates.
            if ( section.GetTabRect( i ).Contains( location ) )
                return section.TabPages[i];
        }

        return null;
    }

    #endregion
}

/// <summary>
/// 떼어 낸 창의 배치 항목 하나.
/// </summary>
public class FloatingLayoutEntry
{
    /// <summary>
    /// floating defaults to true. GetLayout passes the page's real state, and remembered entries
    /// use the default.
    /// </summary>
    public FloatingLayoutEntry( string pageName, Rectangle bounds, bool maximized, bool floating = true )
    {
        PageName = pageName;
        Bounds = bounds;
        Maximized = maximized;
        Floating = floating;
    }

    public string PageName { get; }
    public Rectangle Bounds { get; }
    public bool Maximized { get; }
    /// <summary>페이지가 떠 있는지</summary>
    public bool Floating { get; }
}

/// <summary>
/// 탭을 그리드에 놓을 곳 : Mode·Section·Bounds.
/// </summary>
public class TabGridDrop
{
    public TabGridDrop( TabGridMode mode, int section, Rectangle bounds )
    {
        Mode = mode;
        Section = section;
        Bounds = bounds;
    }

    public TabGridMode Mode { get; }
    public int Section { get; }
    public Rectangle Bounds { get; }
}
