// The native types Module1 names. Those it only passes by pointer are empty: their layout belongs
// to the native code behind the pointer.

internal struct _iobuf
{
}

internal struct _Collvec
{
}

internal struct _s__ThrowInfo
{
}

/// <summary>
/// Declared here because the reference assemblies hold an inaccessible type of this name.
/// </summary>
internal struct _EXCEPTION_POINTERS
{
}

internal unsafe struct wrest_vox_params
{
    public int* array_pos;
    public int* half_indexVec;
    public int* quarter_indexVec;
    public float* waux;
    public int* indexVec;
}

/// <summary>
/// The compressor's gain table: compression_vol holds the output level for each input level of
/// volumef_old, waux_size entries each.
/// </summary>
internal unsafe struct compressor_params
{
    public float* volumef_old;
    public float* compression_vol;
    public float* agc_noise;
    public float* VolX;
    public int waux_size;
    public float makeup_old;
}

internal unsafe struct fine_timbre_params
{
    public LPC_params* pLPC;
    public LPC_params* pLPC_lin;
    public float* p_wdpearly_vox_proc;
    public float* p_waux_proc;
    public float* p_wdpBasePitch;
    public float* p_voxhighpart_proc;
    public float* pLowPassBin_voc;
    public float* p_wdp_through;
    public float* p_wexcite_proc;
    public float* p_wout_proc;
    public float* p_wdp_aux;
    public float* pNSig;
    public float* pColorNoise;
    public float* p_dec_array;
    public float* pFilteredPitch;
    public float* pOutPower2;
    public float* pOutPowerLowPass;
}

internal unsafe struct fine_timbre_params_double
{
    public LPC_params_double* pLPC;
    public LPC_params_double* pLPC_lin;
    public double* p_wdpearly_vox_proc;
    public double* p_waux_proc;
    public double* p_wdpBasePitch;
    public double* p_voxhighpart_proc;
    public double* pLowPassBin_voc;
    public double* p_wdp_through;
    public double* p_wexcite_proc;
    public double* p_wout_proc;
    public double* p_wdp_aux;
    public double* pNSig;
    public double* pColorNoise;
    public double* p_dec_array;
    public double* pFilteredPitch;
    public double* pOutPower2;
    public double* pOutPowerLowPass;
}

internal struct LPC_params
{
}

internal struct LPC_params_double
{
}

namespace d
{
    internal static class Progress
    {
        internal enum State
        {
        }
    }
}

namespace std
{
    internal struct _Container_base0 { }
    internal struct _Container_base12 { }
    internal struct _Iterator_base12 { }
    internal struct _Locinfo { }
    internal struct _System_error { }
    internal struct ba { }
    internal struct bad_cast { }
    internal struct be { }
    internal struct bi { }
    internal struct bp { }
    internal struct br { }
    internal struct bs { }
    internal struct cc { }
    internal struct ce { }
    internal struct cg { }
    internal struct cm { }
    internal struct co { }
    internal struct codecvt_base { }
    internal struct cw { }
    internal struct error_category { }
    internal struct exception { }
    internal struct exception_ptr { }
    internal struct runtime_error { }
    internal struct system_error { }

    /// <summary>
    /// A string: 16 bytes that hold short text inline or the pointer to longer text, then the
    /// size and the capacity.
    /// </summary>
    internal unsafe struct bb
    {
        public fixed sbyte _Bx[16];
        public uint _Mysize;
        public uint _Myres;
    }

    internal unsafe struct cn
    {
        public fixed sbyte _Bx[16];
        public uint _Mysize;
        public uint _Myres;
    }

    internal unsafe struct cr
    {
        public fixed sbyte _Bx[16];
        public uint _Mysize;
        public uint _Myres;
    }

    internal unsafe struct error_code
    {
        public int _Myval;
        public error_category* _Mycat;
    }

    internal unsafe struct error_condition
    {
        public int _Myval;
        public error_category* _Mycat;
    }

    internal struct ios_base
    {
        internal struct failure { }
    }

    internal struct locale
    {
        internal struct facet { }
        internal struct id { }
        internal struct _Locimp { }
    }

    internal static class regex_constants
    {
        internal enum error_type
        {
        }
    }
}
