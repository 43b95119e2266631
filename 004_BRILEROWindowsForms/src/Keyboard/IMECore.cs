/*
 * Wraps a native input-method library for composing text from key presses through P/Invoke.
 * ImeCreateContext hands back a native context handle, and every per-context wrapper takes that
 * handle and skips the native call when it is IntPtr.Zero, returning a neutral default instead. A
 * failed or missing context therefore turns the key, string, candidate and save calls into no-ops
 * rather than native calls on a null handle. The dictionary calls (root directory, load, free) are
 * process-wide and take no context.
 */
using System;
using System.Runtime.InteropServices;
using SelreFen.IO.Log;

namespace BRILERO.Windows.Forms.Keyboard
{
    /// <summary>
    /// 键盘输入法
    /// </summary>
    public static class IMECore
    {
        #region WindowsAPI
        /// <summary>
        /// Every DllImport below loads its entry point from this one relative library path, so
        /// changing it moves all of them at once.
        /// </summary>
        const string IMEDll = @"FlashDisk\BRILERO\system\IME\ImeCore.dll";

        [DllImport(IMEDll, EntryPoint = "ImeSetWordLibraryRootDirectory")]
        private static extern void _ImeSetWordLibraryRootDirectory(string rootDirectory);
        [DllImport(IMEDll, EntryPoint = "ImeCreateContext")]
        private static extern IntPtr _ImeCreateContext();
        [DllImport(IMEDll, EntryPoint = "ImeResetContext")]
        private static extern void _ImeResetContext(IntPtr imeContext);
        [DllImport(IMEDll, EntryPoint = "ImeProcessKeyEx")]
        private static extern void _ImeProcessKeyEx(IntPtr imeContext,
            int key_flag, int virtual_key, char ch);
        [DllImport(IMEDll, EntryPoint = "ImeGetInputStringLength")]
        private static extern int _ImeGetInputStringLength(IntPtr imeContext);
        [DllImport(IMEDll, EntryPoint = "ImeGetInputString", CharSet = CharSet.Unicode)]
        private static extern IntPtr _ImeGetInputString(IntPtr imeContext);
        [DllImport(IMEDll, EntryPoint = "ImeGetCandidateCount")]
        private static extern int _ImeGetCandidateCount(IntPtr imeContext);
        [DllImport(IMEDll, EntryPoint = "ImeGetCandidateString")]
        private static extern int _ImeGetCandidateString(IntPtr imeContext,
            int index, char[] buffer, int length);
        [DllImport(IMEDll, EntryPoint = "ImeSelectCandidate")]
        private static extern bool _ImeSelectCandidate(IntPtr imeContext,
            int index, int candidatePageCount);
        [DllImport(IMEDll, EntryPoint = "ImeGetComposeString", CharSet = CharSet.Unicode)]
        private static extern IntPtr _ImeGetComposeString(IntPtr imeContext);
        [DllImport(IMEDll, EntryPoint = "ImeGetResultString", CharSet = CharSet.Unicode)]
        private static extern IntPtr _ImeGetResultString(IntPtr imeContext);
        [DllImport(IMEDll, EntryPoint = "ImeLoadResources", CharSet = CharSet.Unicode)]
        private static extern void _ImeLoadResources(bool bForceLoad);
        [DllImport(IMEDll, EntryPoint = "ImeFreeResources", CharSet = CharSet.Unicode)]
        private static extern void _ImeFreeResources();
        [DllImport(IMEDll, EntryPoint = "ImeSaveResources", CharSet = CharSet.Unicode)]
        private static extern int _ImeSaveResources(IntPtr imeContext);
        #endregion

        #region API
        /// <summary>
        /// 设置字典的根目录
        /// </summary>
        public static void ImeSetWordLibraryRootDirectory(string rootDirectory)
        {
            // Any exception from the native call, such as the library or entry point failing to
            // load, is swallowed, so a bad path or missing DLL is silent here.
            try
            {
                _ImeSetWordLibraryRootDirectory(rootDirectory);
            }
            catch { }
        }

        /// <summary>
        /// 创建输入法环境
        /// </summary>
        public static IntPtr ImeCreateContext()
        {
            // On any exception the method returns IntPtr.Zero, and the guarded wrappers below then
            // fall back to their defaults instead of calling into native code.
            try
            {
                return _ImeCreateContext();
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// 重置输入法环境
        /// </summary>
        public static void ImeResetContext(IntPtr imeContext)
        {
            // Same guard as the other context wrappers: with a Zero handle nothing is passed to
            // native code and the call does nothing.
            if (imeContext != IntPtr.Zero)
                _ImeResetContext(imeContext);
        }

        /// <summary>
        /// 键处理
        /// </summary>
        public static void ImeProcessKeyEx(IntPtr imeContext,
            int key_flag, int virtual_key, char ch)
        {
            if (imeContext != IntPtr.Zero)
                _ImeProcessKeyEx(imeContext, key_flag, virtual_key, ch);
        }

        /// <summary>
        /// 获取输入字符长度
        /// </summary>
        public static int ImeGetInputStringLength(IntPtr imeContext)
        {
            // Starts at 0, so a Zero context reports an empty input string.
            int length = 0;
            if (imeContext != IntPtr.Zero)
                length = _ImeGetInputStringLength(imeContext);

            return length;
        }

        /// <summary>
        /// 获取输入字符串,当输入字符串长度为0时会返回指针为0地址的字符串,需要判断如果返回值为零(空地址)则不进行内存块复制,否则会产生异常
        /// </summary>
        public static IntPtr ImeGetInputString(IntPtr imeContext)
        {
            IntPtr intPtr = IntPtr.Zero;
            // A Zero context also yields IntPtr.Zero, the same value as the empty-string case, so
            // one null check by the caller covers both.
            if (imeContext != IntPtr.Zero)
                intPtr = _ImeGetInputString(imeContext);
            return intPtr;
        }

        /// <summary>
        /// 获取候选词数量
        /// </summary>
        public static int ImeGetCandidateCount(IntPtr imeContext)
        {
            int count = 0;
            if (imeContext != IntPtr.Zero)
                count = _ImeGetCandidateCount(imeContext);

            return count;
        }

        /// <summary>
        /// 获取候选词
        /// </summary>
        public static int ImeGetCandidateString(IntPtr imeContext,
            int index, char[] buffer, int length)
        {
            // The native side writes into the caller's buffer, limited by length; with a Zero
            // context the buffer is left untouched and 0 is returned.
            int count = 0;
            if (imeContext != IntPtr.Zero)
                count = _ImeGetCandidateString(imeContext, index, buffer, length);
            return count;
        }

        /// <summary>
        /// 选择候选词
        /// </summary>
        public static bool ImeSelectCandidate(IntPtr imeContext,
            int index, int candidatePageCount)
        {
            // Stays false when there is no context, so callers cannot tell a missing context from
            // a rejected selection.
            bool ret = false;
            if (imeContext != IntPtr.Zero)
                ret = _ImeSelectCandidate(imeContext, index, candidatePageCount);
            return ret;
        }

        /// <summary>
        /// 获取构成字符串,当构成字符串长度为0时会返回指针为0地址的字符串,需要判断如果返回值为零(空地址)则不进行内存块复制,否则会产生异常
        /// </summary>
        public static IntPtr ImeGetComposeString(IntPtr imeContext)
        {
            IntPtr intPtr = IntPtr.Zero;
            // Zero context gives IntPtr.Zero, matching the empty compose-string case.
            if (imeContext != IntPtr.Zero)
                intPtr = _ImeGetComposeString(imeContext);
            return intPtr;
        }

        /// <summary>
        /// 获取上屏字符串,当该字符串长度为0时会返回指针为0地址的字符串,需要判断如果返回值为零(空地址)则不进行内存块复制,否则会产生异常
        /// </summary>
        public static IntPtr ImeGetResultString(IntPtr imeContext)
        {
            IntPtr intPtr = IntPtr.Zero;
            // Zero context gives IntPtr.Zero, matching the empty result-string case.
            if (imeContext != IntPtr.Zero)
                intPtr = _ImeGetResultString(imeContext);
            return intPtr;
        }

        /// <summary>
        /// 加载字典资源
        /// </summary>
        public static void ImeLoadResources()
        {
            // Passes false as the force-load flag; unlike the root-directory setter there is no
            // try/catch, so a failed library load surfaces to the caller.
            _ImeLoadResources(false);
        }

        /// <summary>
        /// 释放字典资源
        /// </summary>
        public static void ImeFreeResources()
        {
            // No try/catch and no context check: this frees the process-wide dictionary resources,
            // and load failures propagate.
            _ImeFreeResources();
        }

        /// <summary>
        /// 用户自造词保存
        /// </summary>
        public static int ImeSaveResources(IntPtr imeContext)
        {
            // -1 is returned when there is no context, keeping that case apart from whatever the
            // native save reports.
            int ret = -1;
            if (imeContext != IntPtr.Zero)
                ret = _ImeSaveResources(imeContext);
            return ret;
        }
        #endregion
    }
}
