using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

namespace AlraLio
{
    /// <summary>
    /// Класс, перехватывающий оконные сообщения из окон приложения
    /// </summary>
    internal sealed class LocalWindowsHook
    {
        #region Nested types
        
        /// <summary>
        /// Must match the native hook procedure signature.
        /// </summary>
        public delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);

        private struct POINT
        {
            public int x; // x position of cursor 
            public int y; // y position of cursor 
        }

        /// <summary>
        /// Field order must follow the native MSG layout. Only the leading hwnd, message, wParam
        /// and lParam are read.
        /// </summary>
        private struct MSG
        {
            public IntPtr hwnd; // идентификатор окна с параметрами сообщения
            public uint message; // собственно код сообщения
            public IntPtr wParam; // дополнительные параметры сообщения
            public IntPtr lParam; // дополнительные параметры сообщения
            public int time; // время отправки сообщения
            public POINT pt; // координаты курсора
        }

        #endregion

        #region Public Events

        public event Action<Window> WindowHooked;
        
        public event Action<Window> WindowUnhooked;
         
        /// <summary>
        /// Событие перехваченного сообщения WM_HOTKEY
        /// </summary>
        public event Action<WndMessageData> OnHotKey;
        
        #endregion

        #region Public methods

        /// <summary>
        /// Метод для установки логического перехватчика
        /// </summary>
        /// <param name="app"></param>
        public void Install(Application app)
        {
            _application = app;
            var curThreadId = GetCurrentWin32ThreadId();
            // The delegates are kept in fields so the garbage collector does not free them while
            // native hooks still call them.
            _cbtHookProc = _CbtProc;
            // Thread hooks with no module handle see only windows of the calling thread, so
            // Install must run on the UI thread.
            _hCbtHook = SetWindowsHookEx(
                5, // WH_CBT, 
                _cbtHookProc,
                IntPtr.Zero,
                curThreadId
                );
            _getMsgProc = _RetHookProc;
            // Задача хука GetMsgHook — перехватить сообщения WM_HOTKEY в своём потоке.
            _hWndRetHook = SetWindowsHookEx(
                3, // WH_GETMESSAGE
                _getMsgProc,
                IntPtr.Zero,
                curThreadId
                );
            // Windows that already exist are registered directly, because the CBT hook only sees
            // windows created later. A window with no handle yet is stored under IntPtr.Zero.
            foreach (var win in _application.Windows)
            {
                _WindowHooked(win as Window);
            }
        }

        /// <summary>
        /// Метод для выключения логического перехватчика
        /// </summary>
        public void Uninstall()
        {
            // Unhooking comes before the clear so that no callback runs during it. WindowUnhooked
            // is raised while the lock is held.
            UnhookWindowsHookEx(_hCbtHook);
            UnhookWindowsHookEx(_hWndRetHook);
            lock (_hookLock)
            {
                foreach (var hookedWindow in this._hookedWindows)
                {
                    if (WindowUnhooked != null)
                    {
                        WindowUnhooked(hookedWindow.Value.Window);
                    }
                }
                this._hookedWindows.Clear();
            }
        }

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowsHookEx(int code, HookProc func, IntPtr hInstance, int threadID);

        [DllImport("user32.dll")]
        public static extern int UnhookWindowsHookEx(IntPtr hhook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(IntPtr hhook, int code, IntPtr wParam, IntPtr lParam);

        [DllImport("Kernel32", EntryPoint = "GetCurrentThreadId", ExactSpelling = true)]
        public static extern int GetCurrentWin32ThreadId();

        #endregion

        #region Private methods

        /// <summary>
        /// Метод для инициации установки перехвата сообщений окон, вызываемая по наступлению
        /// определённого события — WH_GETMESSAGE
        /// </summary>
        /// <param name="code"> Если code меньше нуля, сообщение передаётся следующему перехватчику без обработки
        /// </param>
        /// <param name="wParam"> PM_REMOVE если сообщение удалено из очереди, иначе PM_NOREMOVE</param>
        /// <param name="lParam"> Указатель структуры</param>
        /// <returns> Результат вызова следующего перехватчика</returns>
        private int _RetHookProc(int code, IntPtr wParam, IntPtr lParam)
        {
            // A negative code must be passed on without processing.
            if (code < 0)
            {
                return CallNextHookEx(_hWndRetHook, code, wParam, lParam);
            }
            // lParam points to the retrieved MSG. A message only peeked (PM_NOREMOVE) is seen
            // again when it is removed, so only the removal raises the hotkey.
            var msg = (MSG)Marshal.PtrToStructure(lParam, typeof(MSG));
            if (msg.message == 0x0312 && wParam == (IntPtr)1) //WM_HOTKEY, PM_REMOVE
            {
                Window window = null;
                bool lockTken = false;
                try
                {
                    Monitor.Enter(_hookLock, ref lockTken);
                    // Hotkeys are raised only for windows that have been registered.
                    if (_hookedWindows.ContainsKey(msg.hwnd))
                    {
                        window = _hookedWindows[msg.hwnd].Window;
                    }
                }
                finally
                {
                    if (lockTken)
                    {
                        Monitor.Exit(_hookLock);
                    }
                }
                // The event is raised outside the lock.
                if ((OnHotKey != null) && (window != null))
                {
                    OnHotKey(new WndMessageData
                     {
                         WmCode = 0x0312,
                         WParam = msg.wParam,
                         LParam = msg.lParam,
                         Window = window
                     });
                }
            }
            return CallNextHookEx(_hWndRetHook, code, wParam, lParam);
        }

        /// <summary>
        /// Метод для установки перехватчика активных окон
        /// </summary>
        /// <param name="code"> Параметр, определяющий, следует ли вызывать функцию, а если следует - как обработать сообщение    
        ///                     Если code меньше нуля, процедуру следует вернуть
        ///                   
        ///                     Если code равен 3 (HCBT_CREATEWND), создаётся окно, дескриптор которого определяется параметром wParam.
        ///                    
        ///                     Если code равен 4 (HCBT_DESTROYWND), удаляется окно, дескриптор которого определяется параметром wParam.
        /// </param>
        /// <param name="wParam">контекст сообщения, имеет различные значения в зависимости от кода сообщения</param>
        /// <param name="lParam">контекст сообщения, имеет различные значения в зависимости от кода сообщения</param>
        /// <returns></returns>
        private int _CbtProc(int code, IntPtr wParam, IntPtr lParam)
        {
            if (code < 0) //нужно вернуть управление в этой функции?
            {
                return CallNextHookEx(_hCbtHook, code, wParam, lParam);
            }
            // During window creation a WPF Window may still have a zero handle. Such windows are
            // registered at their first activation, when the handle exists.
            if (code == 3) //HCBT_CREATEWND - когда создаётся новое окно
            {
                bool lockTken = false;
                try
                {
                    Monitor.Enter(_hookLock, ref lockTken);
                    if (!_hookedWindows.ContainsKey(wParam)) //windows новое
                    {
                        foreach (Window win in _application.Windows)
                        {
                            var hWnd = new WindowInteropHelper(win).Handle;
                            if ((hWnd == IntPtr.Zero) || (wParam.Equals(hWnd)))
                            {
                                win.Activated -= _WindowOnActivated;
                                win.Activated += _WindowOnActivated;  
                            }
                        } 
                    }
                }
                finally
                {
                    if (lockTken)
                    {
                        Monitor.Exit(_hookLock);
                    }
                }
            }
            // The entry is removed so that a reused handle cannot map to a stale window.
            // WindowUnhooked is raised while the lock is held.
            if (code == 4) //HCBT_DESTROYWND - когда window уничтожается, надо освободить его так как он случайно может быть переиспользован новым window
            {
                bool lockTken = false;
                try
                {
                    Monitor.Enter(_hookLock, ref lockTken);
                    if (_hookedWindows.ContainsKey(wParam))
                    {
                        if (WindowUnhooked != null)
                        {
                            WindowUnhooked(_hookedWindows[wParam].Window);
                        }
                        _hookedWindows.Remove(wParam);
                    }
                }
                finally
                {
                    if (lockTken)
                    {
                        Monitor.Exit(_hookLock);
                    }
                }
            }
            return CallNextHookEx(_hCbtHook, code, wParam, lParam);
        }

        /// <summary>
        /// Метод для загрузки всех окон приложения в хранилище
        /// </summary>
        /// <param name="window"></param>
        private void _WindowHooked(Window window)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(_hookLock, ref lockTaken);
                // The handle is zero if the native window is not created yet.
                var hWnd = new WindowInteropHelper(window).Handle;
                if (!_hookedWindows.ContainsKey(hWnd))
                {
                    _hookedWindows.Add(hWnd, new HookedWindowData { Window = window });
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_hookLock);
                }
            }
            // Raised even when the window was already registered.
            if (WindowHooked != null)
            {
                WindowHooked(window);
            }
        }

        /// <summary>
        /// Событие активации окна
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void _WindowOnActivated(object sender, EventArgs eventArgs)
        {
            var window = sender as Window;
            if (window == null)
            {
                return;
            }
            // One-shot handler: it unsubscribes before registering the window.
            window.Activated -= _WindowOnActivated;
            _WindowHooked(window);
        }
        #endregion

        #region Private fields

        private IntPtr _hWndRetHook = IntPtr.Zero;
        private IntPtr _hCbtHook = IntPtr.Zero;
        private Application _application;
        private HookProc _cbtHookProc;
        private HookProc _getMsgProc;
        /// <summary>
        /// Keyed by native window handle. Every access goes through _hookLock.
        /// </summary>
        private readonly Dictionary<IntPtr, HookedWindowData> _hookedWindows = new Dictionary<IntPtr, HookedWindowData>();
        private readonly Object _hookLock = new Object();
        #endregion
    }
    /// <summary>
    /// Дополнительный класс для хранения окон
    /// </summary>
    internal sealed class HookedWindowData
    {
        #region Public Properties

        public Window Window { get; set; }

        #endregion
    }
    /// <summary>
    /// Дополнительный класс для хранения сообщений
    /// </summary>
    internal sealed class WndMessageData
    {
        #region Public Properties

        public uint WmCode { get; set; }

        public IntPtr WParam { get; set; }

        public IntPtr LParam { get; set; }

        public Window Window { get; set; }

        #endregion
    }
}
