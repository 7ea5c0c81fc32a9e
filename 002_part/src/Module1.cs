/*
 * Declares the native entry points that partial class Module1 calls, along with static state kept
 * at fixed addresses. The calls go to Windows kernel functions, the C runtime in msvcrt.dll, and
 * exports of VoiceEffectsNative.dll. Each extern method is a P/Invoke stub with no EntryPoint, so
 * the runtime binds it by its own method name the first time it is called. A missing DLL or export
 * therefore shows up at that first call, not at load. Every stub skips the per-call unmanaged-code
 * permission check, and most pass raw pointers, so the caller must keep pointed-to memory alive
 * and correctly laid out for each call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ConstrainedExecution;

internal partial class Module1
{
    /// <summary>
    /// Every field in this block carries FixedAddressValueType, so its storage keeps one address
    /// for its whole lifetime. Unsafe code can then keep a raw pointer to the field across calls
    /// without a fixed statement. Adding a field that native code or a stored pointer refers to
    /// needs the same attribute, or the address may move.
    /// </summary>
    [FixedAddressValueType()]
    internal static int zr;


    [FixedAddressValueType()]
    internal static d.Progress.State zu;


    [FixedAddressValueType()]
    internal static bool zw;


    [FixedAddressValueType()]
    internal static d.Progress.State zz;


    [FixedAddressValueType()]
    internal static int aab;


    /// <summary>
    /// aae and aah hold a d.Progress.State by value, as zu and zz above do. Being value types at
    /// fixed addresses, each can be read or written through a pointer taken once.
    /// </summary>
    [FixedAddressValueType()]
    internal static d.Progress.State aae;


    [FixedAddressValueType()]
    internal static d.Progress.State aah;


    /// <summary>
    /// A uint count, so it ranges from 0 to 4294967295 and cannot go negative; subtracting from 0
    /// wraps to the maximum value instead.
    /// </summary>
    [FixedAddressValueType()]
    internal static uint __exit_list_size_app_domain;


    /// <summary>
    /// The type is a pointer to a slot that holds a function pointer taking no arguments and
    /// returning nothing. Calling through it requires the slot to hold a valid, non-null function
    /// pointer.
    /// </summary>
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* __onexitbegin_app_domain;


    /// <summary>
    /// Same slot type as the field above. If both point into one array, end minus begin in pointer
    /// arithmetic counts slots, not bytes: a 16-byte gap with 4-byte pointers is 4 slots.
    /// </summary>
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* __onexitend_app_domain;


    /// <summary>
    /// An untyped pointer at a fixed address. Reading through it needs a cast to the real element
    /// type, and a null value must be checked before dereferencing.
    /// </summary>
    [FixedAddressValueType()]
    internal static unsafe void* abb;


    /// <summary>
    /// A plain int at a fixed address, so native code can be handed its address once and update it
    /// in place.
    /// </summary>
    [FixedAddressValueType()]
    internal static int abc;

    /// <summary>
    /// Reverses EncodePointer within the same process; only a decoded value may be called or
    /// dereferenced. SetLastError is false, so Marshal.GetLastWin32Error reports nothing about this
    /// call. The ReliabilityContract states it neither corrupts state nor fails, which lets it be
    /// called from constrained execution regions.
    /// </summary>
    [DllImport(@"KERNEL32.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
    [SecurityCritical()]
    [SuppressUnmanagedCodeSecurity()]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public extern static unsafe void* DecodePointer(void* Ptr);


    /// <summary>
    /// Mixes the pointer with a secret held per process; the result is not a usable address until
    /// DecodePointer undoes it. Encoding null generally gives a non-null value, so a stored encoded
    /// pointer cannot be tested against null directly. It has to be decoded first.
    /// </summary>
    [DllImport(@"KERNEL32.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
    [SecurityCritical()]
    [SuppressUnmanagedCodeSecurity()]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public extern static unsafe void* EncodePointer(void* Ptr);

    /// <summary>
    /// The @ prefix lets the C# keyword new serve as a method name. The size parameter is a uint,
    /// which matches the native size_t only in a 32-bit process; malloc, realloc, memmove, memchr,
    /// memcpy_s and fwrite below rely on the same assumption.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void* @new(uint p0);
    /// <summary>
    /// Begins a group of C runtime helpers for native C++ exceptions, running through
    /// __CxxExceptionFilter. They exchange exception records as void*, so their layout is opaque on
    /// the managed side.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static int __CxxQueryExceptionSize();
    /// <summary>
    /// Returns an int read by C convention, where zero is false and any nonzero value is true.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int __CxxDetectRethrow(void* p0);
    /// <summary>
    /// Declared StdCall rather than Cdecl like its neighbours, so the callee removes its two
    /// arguments from the stack. It raises a native C++ exception from the object and its throw
    /// information, and does not return to the caller normally.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
    /// <summary>
    /// Computes sqrt(p0*p0 + p1*p1) without overflowing in the squares: _hypot(3, 4) returns 5, and
    /// _hypot(1e200, 1e200) returns about 1.414e200 where squaring directly would give infinity.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static double _hypot(double p0, double p1);
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void delete(void* p0);
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
    /// <summary>
    /// Cdecl export taking one untyped pointer and returning nothing. The marshaller passes the
    /// address unchanged, so whatever it points at must stay valid and unmoved for the duration of
    /// the call.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bnk(void* p0);
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
    /// <summary>
    /// Copies p2 bytes from p1 to p0 and returns p0. Overlapping ranges are handled, so moving
    /// bytes 0..9 of a buffer to positions 2..11 gives the right result where a plain forward copy
    /// would not.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void* memmove(void* p0, void* p1, uint p2);
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void __ExceptionPtrCopy(void* p0, void* p1);
    /// <summary>
    /// The sbyte* is passed as a raw address. No string conversion or terminator is added, so the
    /// caller supplies bytes in whatever encoding and termination the native side reads.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bnl(sbyte* p0);
    /// <summary>
    /// Same shape as bnl: one raw byte pointer in, nothing out.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bnm(sbyte* p0);
    /// <summary>
    /// ThisCall passes p0 in the register reserved for a native member function's object pointer.
    /// So p0 is the object acted on and p1 is an ordinary argument. ThisCall has this meaning only
    /// on 32-bit x86, which, together with the uint sizes, ties these declarations to a 32-bit
    /// process layout.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.exception* bnn(std.exception* p0, std.exception* p1);
    /// <summary>
    /// ThisCall with only the object pointer and no result; any effect stays in the native object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bno(std.exception* p0);
    /// <summary>
    /// No arguments and no result, so calling it changes only native-side state.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void bnp();
    /// <summary>
    /// Returns a raw byte pointer that the marshaller neither copies nor frees. Reading it as text
    /// requires knowing its length or terminator from the native side.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bnq(int p0);
    /// <summary>
    /// Same shape as bnq: an int in, an unowned byte pointer out.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bnr(int p0);
    /// <summary>
    /// MarshalAs I1 reads the result as a one-byte native bool. Without it, the default four-byte
    /// Win32 BOOL marshalling would also take three bytes the callee never set, and could report
    /// true for false.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static unsafe bool bns(std.ios_base* p0);
    /// <summary>
    /// ThisCall on a std.ios_base object, returning a 32-bit int.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int bnt(std.ios_base* p0);
    /// <summary>
    /// Returns a 64-bit long, which on 32-bit x86 comes back split across two registers; the
    /// declared long keeps both halves.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe long bnu(std.ios_base* p0);
    /// <summary>
    /// Passes a 64-bit long after the object pointer and returns a long.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe long bnu(std.ios_base* p0, long p1);
    /// <summary>
    /// The bool parameter is marshalled as one byte for the same reason as bns's result; a
    /// four-byte BOOL here would misalign the arguments that follow on the stack.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bnv(std.cc* p0, int p1, [MarshalAs(UnmanagedType.I1)] bool p2);
    /// <summary>
    /// Maps a std.cc object pointer to a std.bs pointer. The managed side does not own the result
    /// and must not free it.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.bs* bnw(std.cc* p0);
    /// <summary>
    /// Takes a std.ce object and an int, and returns a std.ce pointer of the same type as p0.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.ce* bnx(std.ce* p0, int p1);
    /// <summary>
    /// Returns a single sbyte, so values outside -128..127 cannot come back through this result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte bny(std.cc* p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.ce* bnz(std.cc* p0);
    /// <summary>
    /// ThisCall on a std.ce object with no arguments and no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void boa(std.ce* p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.ce* bob(std.ce* p0);
    /// <summary>
    /// ThisCall on a std.bs object with one sbyte argument; returns an int, which leaves room for
    /// values outside the sbyte range.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int boc(std.bs* p0, sbyte p1);
    /// <summary>
    /// Passes a byte pointer and a 64-bit count after the object, and returns a 64-bit long. The
    /// buffer must hold at least as many bytes as the native side will touch.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe long bod(std.bs* p0, sbyte* p1, long p2);
    /// <summary>
    /// Takes and returns a single sbyte on a std.cc object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte boe(std.cc* p0, sbyte p1);
    /// <summary>
    /// Takes a std.ce object and an sbyte, and returns a std.ce pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.ce* bof(std.ce* p0, sbyte p1);
    /// <summary>
    /// Returns 0 on success or EOF (-1) on error. The _iobuf pointer must not be used again after
    /// this call, even when it reports an error, because the stream is closed either way.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int fclose(_iobuf* p0);
    /// <summary>
    /// Path and mode are narrow null-terminated byte strings passed unchanged. It returns null and
    /// sets errno on failure, for example when mode r names a file that does not exist.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe _iobuf* fopen(sbyte* p0, sbyte* p1);
    /// <summary>
    /// Returns null when the block cannot be allocated. The memory is uninitialized and goes back
    /// through free or realloc.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void* malloc(uint p0);
    /// <summary>
    /// A null pointer is accepted and does nothing. Freeing a block twice, or freeing one not from
    /// malloc or realloc, is undefined.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void free(void* p0);
    /// <summary>
    /// Takes a uint and returns an untyped pointer; how that pointer is released is decided on the
    /// native side, not by this declaration.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void* bog(uint p0);
    /// <summary>
    /// No arguments; the one-byte bool result is marshalled with I1 like the other bool returns
    /// here.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static bool boh();
    /// <summary>
    /// ThisCall on a std._Container_base0 object with no further arguments.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void boi(std._Container_base0* p0);
    /// <summary>
    /// ThisCall on the std._Locinfo at p0 with a byte string; the result has the same type as p0.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std._Locinfo* boj(std._Locinfo* p0, sbyte* p1);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bok(std._Locinfo* p0);
    /// <summary>
    /// p1 must point at storage large enough for a _Collvec, because the callee can write through
    /// it; a _Collvec pointer is returned.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe _Collvec* bol(std._Locinfo* p0, _Collvec* p1);
    /// <summary>
    /// Takes a std.locale.id and a uint, returning a std.locale.id pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.locale.id* bom(std.locale.id* p0, uint p1);
    /// <summary>
    /// Reads a uint from the std.locale.id passed as the object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe uint bon(std.locale.id* p0);
    /// <summary>
    /// Takes a std.locale.facet and a uint, returning a facet pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.locale.facet* boo(std.locale.facet* p0, uint p1);
    /// <summary>
    /// ThisCall on a std.locale.facet with no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bop(std.locale.facet* p0);
    /// <summary>
    /// One-byte bool result from a std.codecvt_base object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static unsafe bool boq(std.codecvt_base* p0);
    /// <summary>
    /// After the object pointer it takes a short and an sbyte by value, and returns a one-byte
    /// bool.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static unsafe bool bor(std.be* p0, short p1, sbyte p2);
    /// <summary>
    /// One sbyte in, one sbyte out, on a std.be object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte bos(std.be* p0, sbyte p1);
    /// <summary>
    /// Two byte pointers in and a byte pointer out. Both pointers must refer to memory the native
    /// side may read for the whole call.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bos(std.be* p0, sbyte* p1, sbyte* p2);
    /// <summary>
    /// Cdecl, not ThisCall, so p0 is an ordinary argument rather than an object pointer. It points
    /// at a slot holding a facet pointer, which the callee can overwrite, and the result is a uint.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe uint bot(std.locale.facet** p0, std.locale* p1);
    /// <summary>
    /// One-byte bool result from a std.ios_base object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static unsafe bool bou(std.ios_base* p0);
    /// <summary>
    /// Returns a byte pointer taken from a std.bp object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bov(std.bp* p0);
    /// <summary>
    /// ThisCall on a std.bs object with no arguments and no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bow(std.bs* p0);
    /// <summary>
    /// Returns an int from a std.bs object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int box(std.bs* p0);
    /// <summary>
    /// Same shape as box: a std.bs object in, an int out.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int boy(std.bs* p0);
    /// <summary>
    /// ThisCall on a std.cc object with no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void boz(std.cc* p0);
    /// <summary>
    /// ThisCall on a std.bi object with no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bpa(std.bi* p0);
    /// <summary>
    /// Passes a pointer to a 64-bit long; the long must stay at a fixed address during the call
    /// because the callee receives only its address.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.bi* bpb(std.bi* p0, long* p1);
    /// <summary>
    /// ThisCall on a std.cg object with no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bpc(std.cg* p0);
    /// <summary>
    /// Eight arguments after the convention's object pointer, including two sbyte** slots the
    /// callee can write back through. Those slots need valid storage even when the caller ignores
    /// what comes back.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int bpd(std.br* p0, int* p1, sbyte* p2, sbyte* p3, sbyte** p4, sbyte* p5, sbyte* p6, sbyte** p7);
    /// <summary>
    /// Same eight-argument shape as bpd, with the same requirement that the sbyte** slots point at
    /// writable storage.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int bpe(std.br* p0, int* p1, sbyte* p2, sbyte* p3, sbyte** p4, sbyte* p5, sbyte* p6, sbyte** p7);
    /// <summary>
    /// Returns an int from a std.bs object.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int bpf(std.bs* p0);
    /// <summary>
    /// bpg, bph, bpi, bpj and bpk share this shape: a std.bs object in and an unowned byte pointer
    /// out.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bpg(std.bs* p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bph(std.bs* p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bpi(std.bs* p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bpj(std.bs* p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bpk(std.bs* p0);
    /// <summary>
    /// Takes an int after the std.bs object and returns nothing.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bpl(std.bs* p0, int p1);
    /// <summary>
    /// Three byte pointers follow the object pointer; each must stay valid for the whole call.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bpm(std.bs* p0, sbyte* p1, sbyte* p2, sbyte* p3);
    /// <summary>
    /// bpn, bpo and bpp repeat the shape of bpg: a std.bs object in and a byte pointer out.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bpn(std.bs* p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bpo(std.bs* p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bpp(std.bs* p0);
    /// <summary>
    /// Same shape as bpl: a std.bs object and an int, with no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bpq(std.bs* p0, int p1);
    /// <summary>
    /// Two byte pointers after the object pointer, with no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bpr(std.bs* p0, sbyte* p1, sbyte* p2);
    /// <summary>
    /// Three byte pointers after the object pointer, with no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bpr(std.bs* p0, sbyte* p1, sbyte* p2, sbyte* p3);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* bps(std.bs* p0);
    /// <summary>
    /// Same signature as bnv, with the bool again passed as one byte.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bpt(std.cc* p0, int p1, [MarshalAs(UnmanagedType.I1)] bool p2);
    /// <summary>
    /// Takes a std.cc object and returns a pointer of the same type.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.cc* bpu(std.cc* p0);
    /// <summary>
    /// Arguments are a std.bs pointer, a one-byte bool and an int, in that order after the std.bi
    /// object; the result is a std.bi pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.bi* bpv(std.bi* p0, std.bs* p1, [MarshalAs(UnmanagedType.I1)] bool p2, int p3);
    /// <summary>
    /// Both the bool argument and the bool result are marshalled as one byte, so neither picks up
    /// stray upper bytes.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static unsafe bool bpw(std.bi* p0, [MarshalAs(UnmanagedType.I1)] bool p1);
    /// <summary>
    /// Takes a std.bs pointer and an int after the std.cg object, and returns a std.cg pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.cg* bpx(std.cg* p0, std.bs* p1, int p2);
    /// <summary>
    /// Five-argument form related in shape to bpd, ending in one sbyte** slot the callee can write
    /// through.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int bpy(std.br* p0, int* p1, sbyte* p2, sbyte* p3, sbyte** p4);
    /// <summary>
    /// Takes a std.bs object and returns a std.bs pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.bs* bpz(std.bs* p0);
    /// <summary>
    /// ThisCall on a std.bs object with no arguments and no result.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bqa(std.bs* p0);
    /// <summary>
    /// Six output-style slots follow the object: four sbyte** and two int*. Each must point at
    /// writable storage that stays put for the call.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bqa(std.bs* p0, sbyte** p1, sbyte** p2, int* p3, sbyte** p4, sbyte** p5, int* p6);
    /// <summary>
    /// Passes a std.locale pointer and returns one; p1 must refer to live std.locale storage.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.locale* bqb(std.bs* p0, std.locale* p1);
    /// <summary>
    /// Same Cdecl shape as bot: a facet pointer slot and a locale pointer, returning a uint.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe uint bqc(std.locale.facet** p0, std.locale* p1);
    /// <summary>
    /// On failure it returns null and leaves the old block allocated, so assigning the result
    /// straight back to the only copy of the pointer would lose the block. Passing null as p0 makes
    /// it act like malloc.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void* realloc(void* p0, uint p1);
    /// <summary>
    /// Writes p2 items of p1 bytes each and returns how many whole items were written. For example,
    /// 100 items of 2 bytes returns 100 on success, and a smaller count signals an error.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe uint fwrite(void* p0, uint p1, uint p2, _iobuf* p3);
    /// <summary>
    /// Copies p3 bytes from p2 into p0, whose capacity is p1, and returns 0 on success. If p3
    /// exceeds p1, say 20 bytes into 16, it returns a nonzero error code and fills the destination
    /// with zeros instead of copying.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int memcpy_s(void* p0, uint p1, void* p2, uint p3);
    /// <summary>
    /// Takes two ranges as pointer pairs plus collation data, and returns a uint length. The
    /// destination range must be writable for its full extent.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe uint _Strxfrm(sbyte* p0, sbyte* p1, sbyte* p2, sbyte* p3, _Collvec* p4);
    /// <summary>
    /// Holds the stream's lock for the calling thread until the matching _unlock_file, and other
    /// threads using the stream wait meanwhile. Every lock therefore needs its unlock, including on
    /// error paths.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void _lock_file(_iobuf* p0);
    /// <summary>
    /// Must be called after the stream is opened and before any other operation on it. p1 may be
    /// null to let the runtime supply a buffer of p3 bytes; returns 0 on success.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int setvbuf(_iobuf* p0, sbyte* p1, int p2, uint p3);
    /// <summary>
    /// Restores a position saved by fgetpos. The long is the runtime's 64-bit position value and
    /// should be stored and passed back unchanged rather than computed. Returns 0 on success.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int fsetpos(_iobuf* p0, long* p1);
    /// <summary>
    /// Returns the next byte as 0..255, or EOF (-1) at end of file or on error. The int result
    /// keeps byte 0xFF (255) distinct from EOF.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int fgetc(_iobuf* p0);
    /// <summary>
    /// Points at the calling thread's errno. It should be read immediately after the failing call,
    /// since later runtime calls can overwrite it.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int* _errno();
    /// <summary>
    /// Writes the stream's buffered output and returns 0, or EOF on error; a null stream flushes
    /// every output stream.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int fflush(_iobuf* p0);
    /// <summary>
    /// Searches the first p2 bytes of p0 for p1 converted to unsigned char, so -1 matches byte
    /// 0xFF. It returns a pointer to the first match or null; with p2 = 0 it always returns null.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void* memchr(void* p0, int p1, uint p2);
    /// <summary>
    /// Moves to offset p1 from origin p2, where 0 is the start, 1 the current position and 2 the
    /// end. Origin 2 with offset -4 lands 4 bytes before the end. Returns 0 on success and clears
    /// the end-of-file state.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int _fseeki64(_iobuf* p0, long p1, int p2);
    /// <summary>
    /// Stores the current position in *p1 for a later fsetpos and returns 0 on success; p1 must
    /// point at writable storage.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int fgetpos(_iobuf* p0, long* p1);
    /// <summary>
    /// Scans a null-terminated string for p1 converted to char, returning null on a miss. The
    /// terminator counts as part of the string, so searching for 0 returns a pointer to the
    /// terminator.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe sbyte* strchr(sbyte* p0, int p1);
    /// <summary>
    /// Pushes one byte back so the next fgetc returns it. Pushing EOF fails and returns EOF, and
    /// only one pushback in a row is guaranteed to succeed.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int ungetc(int p0, _iobuf* p1);
    /// <summary>
    /// Releases a lock taken by _lock_file on the same thread; calling it without a matching lock
    /// is outside what the runtime supports.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void _unlock_file(_iobuf* p0);
    /// <summary>
    /// Compares two ranges given as pointer pairs, using collation data from p4. The int result is
    /// negative, zero or positive as the first range sorts before, equal to or after the second.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int _Strcoll(sbyte* p0, sbyte* p1, sbyte* p2, sbyte* p3, _Collvec* p4);
    /// <summary>
    /// Returns a C runtime stream pointer built from a byte string and two ints; it has the same
    /// _iobuf type used by fclose, fwrite and the other stream functions here.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe _iobuf* bqd(sbyte* p0, int p1, int p2);
    /// <summary>
    /// The bool argument is passed as one byte; the result is a std.locale._Locimp pointer the
    /// managed side does not own.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.locale._Locimp* bqe([MarshalAs(UnmanagedType.I1)] bool p0);
    /// <summary>
    /// No arguments; returns a std.locale._Locimp pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.locale._Locimp* bqf();
    /// <summary>
    /// Takes an int and returns nothing; bqh below has the same shape.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void bqg(int p0);
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void bqh(int p0);
    /// <summary>
    /// One raw byte pointer in and nothing out, like bnl.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void bqi(sbyte* p0);
    /// <summary>
    /// ThisCall on the std.bad_cast at p0 with a byte string, returning a std.bad_cast pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.bad_cast* bqj(std.bad_cast* p0, sbyte* p1);
    /// <summary>
    /// The enum goes by value as its underlying integer, so the native side sees only the number,
    /// not the C# member name.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void bqk(std.regex_constants.error_type p0);
    /// <summary>
    /// Writes p0 converted to unsigned char and returns that value, so fputc(0x141, f) writes 0x41
    /// and returns 65; EOF signals an error.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int fputc(int p0, _iobuf* p1);
    /// <summary>
    /// Parses a number from p0 and, if p1 is not null, stores the first unparsed position there.
    /// For example, 1.5e3xyz gives 1500.0 with *p1 at the x. With no digits it returns 0 and stores
    /// p0 itself, and out-of-range input sets errno to ERANGE.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe double strtod(sbyte* p0, sbyte** p1);
    /// <summary>
    /// p0 is the code page and p1 the flags. If p3 is -1 the input is read up to and including its
    /// null terminator; if p5 is 0 nothing is written and the needed byte count is returned, so
    /// "abc" with -1 gives 4. A zero result means failure, and SetLastError is false here, so the
    /// error code is not captured.
    /// </summary>
    [DllImport("KERNEL32.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern unsafe static int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    /// <summary>
    /// Native code of the C runtime, like its neighbours.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal unsafe extern static void* _getFiberPtrId();

    /// <summary>
    /// Reports a runtime error for the code p0 and ends the process; control does not return to the
    /// caller.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void _amsg_exit(int p0);

    /// <summary>
    /// Sets up the stack-buffer check value; it has to run before any function that checks it
    /// returns, or those checks compare against an unset value.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void __security_init_cookie();

    /// <summary>
    /// Suspends the calling thread for p0 milliseconds; Sleep(0) gives up the rest of the time
    /// slice to another ready thread.
    /// </summary>
    [DllImport("KERNEL32.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void Sleep(uint p0);
    /// <summary>
    /// Runs the registered exit handlers and flushes streams without ending the process, so code
    /// can continue after it.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void _cexit();

    /// <summary>
    /// Takes exception pointers and returns an int filter result, as an exception filter expression
    /// expects.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    /// <summary>
    /// Ends the process abnormally by default; it does not return.
    /// </summary>
    [DllImport(@"msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static void terminate();
    /// <summary>
    /// Cdecl, so p0 is an ordinary argument rather than an object pointer. The bool is passed as
    /// one byte, and the uint follows it.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void ads(std.bb* p0, [MarshalAs(UnmanagedType.I1)] bool p1, uint p2);
    /// <summary>
    /// Takes two std.bb pointers and two uints, and returns a std.bb pointer.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.bb* adq(std.bb* p0, std.bb* p1, uint p2, uint p3);
    /// <summary>
    /// Takes a std.bb pointer, a byte pointer and a uint; the byte buffer must stay valid for the
    /// call.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe std.bb* adq(std.bb* p0, sbyte* p1, uint p2);
    /// <summary>
    /// Passes only the address of an LPC_params_double, so the struct must sit in memory that does
    /// not move during the call, such as a stack local, a pinned object or native memory.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void afu(LPC_params_double* p0);
    /// <summary>
    /// Takes an LPC_params, a distinct type from LPC_params_double, so the two cannot be swapped;
    /// the same fixed-address rule applies.
    /// </summary>
    [DllImport(@"VoiceEffectsNative.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity()]
    internal extern static unsafe void aga(LPC_params* p0);
}
