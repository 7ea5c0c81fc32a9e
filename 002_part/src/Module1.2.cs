internal partial class Module1
{
    /// <summary>
    /// Forwards to _hypot and returns its result unchanged.
    /// </summary>
    internal static double hypot(double x, double y)
    {
        return _hypot(x, y);
    }
    internal static float cosf(float _X)
    {
        return (float)System.Math.Cos(_X);
    }
    internal static float sinf(float _X)
    {
        return (float)System.Math.Sin(_X);
    }
    /// <summary>
    /// These float overloads of cos and sin widen the argument to double for System.Math, then
    /// narrow the result back to float; sinf and cosf above do the same.
    /// </summary>
    internal static float cos(float _X)
    {
        return (float)System.Math.Cos(_X);
    }
    internal static float sin(float _X)
    {
        return (float)System.Math.Sin(_X);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* @this, std.exception_ptr* _Rhs)
    {
        // Copies _Rhs into @this through __ExceptionPtrCopy and then returns @this, so assignments
        // can be chained.
        __ExceptionPtrCopy(@this, _Rhs);
        return @this;
    }

    /// <summary>
    /// Placement form: size is ignored and no memory is obtained; the caller's address comes back
    /// as it is, so construction happens in storage the caller already owns.
    /// </summary>
    internal static unsafe void* @new(uint size, void* _Where)
    {
        return _Where;
    }
    /// <summary>
    /// Matching placement delete; it releases nothing, because placement new obtained nothing.
    /// </summary>
    internal static unsafe void delete(void* _Ptr, void* _Where)
    {
    }

    /// <summary>
    /// Counts bytes up to the first zero byte; _First must be non-null and zero-terminated, since
    /// it is read before any check.
    /// </summary>
    internal static unsafe uint StringLength(sbyte* _First)
    {
        sbyte* _Next;
        // The early return is needed because the do/while below steps forward before its first
        // test, so it never checks _First[0]; for "abc" the loop stops with _Next at offset 3 and
        // the result is 3.
        if (*_First == 0)
            return 0;
        _Next = _First;
        do
        {
            _Next = _Next + 1;
        }
        while (*_Next != 0);
        return (uint)(int)(_Next - _First);
    }

    internal static unsafe sbyte* MoveChars(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        // A zero count returns the destination without calling memmove; otherwise the result is
        // whatever memmove returns.
        if (_Count == 0)
            return _First1;
        else
            return (sbyte*)memmove(_First1, _First2, _Count);
    }
    internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }
    internal static unsafe void AdoptContainer(std._Iterator_base12* @this, std._Container_base12* _Parent)
    {
        // With a null parent, @this is left unchanged; otherwise only the first 32-bit word of
        // _Parent is copied into the first word of @this.
        if (_Parent != null)
            *(int*)@this = *(int*)_Parent;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.ba* Assign(std.ba* @this, std.ba* _Right)
    {
        return @this;
    }
    /// <summary>
    /// Casts to std.exception* and hands the object to bno; the system_error and ios failure
    /// destructors below do exactly the same.
    /// </summary>
    internal static unsafe void DestroyRuntimeError(std.runtime_error* @this)
    {
        bno((std.exception*)@this);
    }
    internal static unsafe bool CategoryEquals(std.error_category* @this, std.error_category* _Right)
    {
        // Categories compare by address only, so two distinct objects with identical contents are
        // unequal.
        return @this == _Right;
    }
    internal static unsafe int ErrorCodeValue(std.error_code* @this)
    {
        return @this->_Myval;
    }
    internal static unsafe std.error_category* ErrorCodeCategory(std.error_code* @this)
    {
        return @this->_Mycat;
    }
    internal static unsafe std.error_condition* ConstructErrorCondition(std.error_condition* @this, int _Val, std.error_category* _Cat)
    {
        // Value and category are stored as given; the category pointer is not checked for null.
        @this->_Myval = _Val;
        @this->_Mycat = _Cat;
        return @this;
    }
    internal static unsafe int ErrorConditionValue(std.error_condition* @this)
    {
        return @this->_Myval;
    }
    internal static unsafe std.error_category* ErrorConditionCategory(std.error_condition* @this)
    {
        return @this->_Mycat;
    }
    internal static unsafe bool ErrorConditionEquals(std.error_condition* @this, std.error_condition* _Right)
    {
        // Both parts must match: the category by address, as in CategoryEquals, and the integer
        // value.
        return @this->_Mycat == _Right->_Mycat && @this->_Myval == _Right->_Myval;
    }
    internal static unsafe std.error_condition* DefaultErrorCondition(std.error_category* @this, std.error_condition* _Result, int _Errval)
    {
        // Fills the caller's _Result with _Errval and this category, then returns _Result, so no
        // storage is allocated here.
        _Result->_Myval = _Errval;
        _Result->_Mycat = @this;
        return _Result;
    }
    internal static unsafe bool IsEquivalentCode(std.error_category* @this, std.error_code* _Code, int _Errval)
    {
        // True only when the code belongs to this very category object and its value equals
        // _Errval; an equal value in another category gives false.
        return @this == _Code->_Mycat && _Code->_Myval == _Errval;
    }
    internal static unsafe void DestroySystemErrorBase(std._System_error* @this)
    {
        bno((std.exception*)@this);
    }
    internal static unsafe void DestroySystemError(std.system_error* @this)
    {
        bno((std.exception*)@this);
    }
    internal static unsafe void DestroyIosFailure(std.ios_base.failure* @this)
    {
        bno((std.exception*)@this);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.bb* ConstructString(std.bb* @this, std.bb* _Right)
    {
        // Size and reserve are zeroed before ads and adq run, so both calls start from an empty
        // string state.
        @this->_Mysize = 0;
        @this->_Myres = 0;
        ads(@this, false, 0U);
        // Offset 0 and uint.MaxValue are passed with _Right, so the whole of _Right is requested
        // from its start.
        adq(@this, _Right, 0U, uint.MaxValue);
        return @this;
    }
    internal static unsafe std.bb* ConstructString(std.bb* @this, sbyte* _Ptr)
    {
        @this->_Mysize = 0;
        @this->_Myres = 0;
        ads(@this, false, 0U);
        // The length comes from StringLength, so _Ptr must be non-null and zero-terminated.
        adq(@this, _Ptr, StringLength(_Ptr));
        return @this;
    }
    internal static unsafe void DestroyString(std.bb* @this)
    {
        // Passes true where the constructors pass false to ads.
        ads(@this, true, 0U);
    }

    internal static unsafe std.bb* AssignString(std.bb* @this, sbyte* _Ptr)
    {
        // Measured with StringLength, so _Ptr must be zero-terminated; the result of adq is
        // returned for chaining.
        return adq(@this, _Ptr, StringLength(_Ptr));
    }
    internal static unsafe uint StringSize(std.bb* @this)
    {
        return (uint)@this->_Mysize;
    }

    internal static unsafe std.cm* ConstructAllocator(std.cm* @this)
    {
        return @this;
    }
    internal static unsafe std.cn* ConstructStringValue(std.cn* @this, std.cm* _Al)
    {
        // The allocator argument is ignored; only size and reserve are reset to zero.
        @this->_Mysize = 0;
        @this->_Myres = 0;
        return @this;
    }
    internal static unsafe std.co* GetStringAllocator(std.cn* @this, std.co* _Ptr)
    {
        return _Ptr;
    }
    internal static unsafe std.co* SelectCharAllocator(std.co* @this, std.co* _Ptr)
    {
        return _Ptr;
    }
    internal static unsafe bool IsInside(std.bb* @this, sbyte* _Ptr)
    {
        sbyte* _StartPtr;
        if (_Ptr != null)
        {
            // Storage choice depends on _Myres: at 16 or more the first pointer-sized field holds
            // the address of the characters, below 16 the characters lie inline at the start of
            // the object; for example _Myres 15 means inline, _Myres 20 means a separate buffer.
            if (16U <= (uint)@this->_Myres)
                _StartPtr = *(sbyte**)@this;
            else
                _StartPtr = (sbyte*)@this;
            // The range is half-open, so a pointer to the terminator position (start + _Mysize) is
            // reported as outside; a null _Ptr also gives false.
            if (_Ptr >= _StartPtr && _Ptr < _StartPtr + @this->_Mysize)
                return true;
        }
        return false;
    }
    internal static unsafe std.co* ConstructCharAllocator(std.co* @this)
    {
        return @this;
    }
    internal static unsafe std.co* ConstructCharAllocator(std.co* @this, std.cm* _Right)
    {
        return @this;
    }
    internal static unsafe void DeallocateChars(std.co* @this, sbyte* _Ptr, uint _Count)
    {
        // _Count is not used; only the pointer is passed to the one-argument delete.
        delete(_Ptr);
    }
    internal static unsafe std.cm* AssignAllocator(std.cm* @this, std.cm* _Al)
    {
        return @this;
    }

    internal static unsafe std.cr* ConstructStringAlloc(std.cr* @this)
    {
        @this->_Mysize = 0;
        @this->_Myres = 0;
        return @this;
    }
    internal static unsafe uint StringMaxSize(std.bb* @this)
    {
        // Returns uint.MaxValue minus one as the largest permitted size.
        return unchecked((uint)(-2));
    }
    internal static unsafe std.cm* SelectAllocator(std.cm* @this, std.cm* _Right)
    {
        // Returns _Right itself, not @this.
        return _Right;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.cm* ConstructAllocator(std.cm* @this, std.cm* _Right)
    {
        return @this;
    }
    internal static unsafe void Deallocate(std.cm* @this, sbyte* _Ptr, uint _Count)
    {
        // As with DeallocateChars, the count is ignored and only the pointer goes to delete.
        delete(_Ptr);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.cw* CopyConstruct(std.cw* @this, std.cw* _Right)
    {
        return @this;
    }

    internal static unsafe sbyte* AllocateChars(std.co* @this, uint _Count)
    {
        void* _Ptr = null;
        // A zero count returns null without allocating and without calling bnp; a nonzero count
        // uses the one-argument @new, not the placement form above.
        if (_Count != 0U)
        {
            if (_Count <= ~0U)
                _Ptr = @new(_Count);
            // When allocation yields null, bnp is called and null is returned to the caller.
            if (_Ptr == null)
            {
                bnp();
                return null;
            }
        }
        return (sbyte*)_Ptr;
    }
    internal static unsafe uint CharAllocatorMaxSize(std.co* @this)
    {
        // Reports uint.MaxValue as the largest count; AllocatorMaxSize and MaxSize below return
        // the same.
        return unchecked(~0U);
    }
    internal static unsafe sbyte* Allocate(std.cm* @this, uint _Count)
    {
        void* _Ptr = null;
        if (_Count != 0U)
        {
            // Same flow as AllocateChars: zero count gives null, a failed nonzero allocation calls
            // bnp and returns null.
            if (_Count <= ~0U)
                _Ptr = @new(_Count);
            if (_Ptr == null)
            {
                bnp();
                return null;
            }
        }
        return (sbyte*)_Ptr;
    }
    internal static unsafe uint AllocatorMaxSize(std.cm* _Al)
    {
        return unchecked(~0U);
    }
    internal static unsafe uint MaxSize(std.cm* @this)
    {
        return unchecked(~0U);
    }
    internal static unsafe void ConstructCharPointer(std.co* @this, sbyte** _Ptr, sbyte** _Arg)
    {
        // _Q keeps the target address so the cleanup in finally can name it.
        sbyte** _Q = _Ptr;
        bool _Ok = false;
        try
        {
            if (_Ptr != null)
                *(int*)_Ptr = *(int*)_Arg;
            _Ok = true;
        }
        finally
        {
            // _Ok is set only after the copy, so the finally block runs the placement delete,
            // which does nothing, only if the copy threw; the exception then propagates.
            if (!_Ok)
                delete(_Q, _Ptr);
        }
    }
    /// <summary>
    /// Stored pointers need no teardown, so this does nothing; DestroyPointer and
    /// DestroyPointerCopy below are the same.
    /// </summary>
    internal static unsafe void DestroyCharPointer(std.co* @this, sbyte** _Ptr)
    {
    }

    internal static unsafe sbyte* PassThrough(sbyte* _Val)
    {
        return _Val;
    }
    internal static unsafe sbyte* AllocateRaw(uint _Count, sbyte* _Hint)
    {
        void* _P = null;
        if (_Count != 0U)
        {
            // _Hint is never read; the allocation follows the same zero, success and failure paths
            // as AllocateChars.
            if (_Count <= ~0U)
                _P = @new(_Count);
            if (_P == null)
            {
                bnp();
                return null;
            }
        }
        return (sbyte*)_P;
    }
    internal static unsafe sbyte** PassThroughPointer(sbyte** _Arg)
    {
        return _Arg;
    }
    internal static unsafe void ConstructPointer(std.cm* _Al, sbyte** _Ptr, sbyte** _Arg)
    {
        sbyte** _Q = _Ptr;
        bool _Ok = false;
        try
        {
            // Same copy and cleanup pattern as ConstructCharPointer, here with the allocator
            // argument unused.
            if (_Ptr != null)
                *(int*)_Ptr = *(int*)_Arg;
            _Ok = true;
        }
        finally
        {
            if (!_Ok)
                delete(_Q, _Ptr);
        }
    }
    internal static unsafe void DestroyPointer(std.cm* _Al, sbyte** _Ptr)
    {
    }

    internal static unsafe void ConstructPointerCopy(std.cm* @this, sbyte** _Ptr, sbyte** _Arg)
    {
        sbyte** _Q = _Ptr;
        bool _Ok = false;
        try
        {
            if (_Ptr != null)
                *(int*)_Ptr = *(int*)_Arg;
            _Ok = true;
        }
        finally
        {
            if (!_Ok)
                delete(_Q, _Ptr);
        }
    }
    internal static unsafe void DestroyPointerCopy(std.cm* @this, sbyte** _Ptr)
    {
    }

    internal static double pow(double _X, int _Y)
    {
        // Integer exponents go to IntegerPower, which multiplies by repeated squaring instead of
        // calling System.Math.Pow.
        return IntegerPower(_X, _Y);
    }
    internal static float pow(float _X, int _Y)
    {
        return IntegerPower(_X, _Y);
    }

    /// <summary>
    /// Reads VectorLength elements spaced IndexScale apart, so the span touched is
    /// (VectorLength-1)*IndexScale+1 floats; for [1,2,3,4,5,6] with length 3 and step 2 it sums 1,
    /// 3 and 5 and returns 9/3 = 3.
    /// </summary>
    internal static unsafe float VecMean(float* Vector, int VectorLength, int IndexScale)
    {
        float sum = 0f;
        float* p = Vector;
        for (int i = 0; i < VectorLength; i++)
        {
            sum = *p + sum;
            p = p + IndexScale;
        }
        // A length of zero gives 0f/0, which is NaN in float arithmetic.
        return sum / VectorLength;
    }
    /// <summary>
    /// Same strided walk as VecMean without the division; a zero length returns 0.
    /// </summary>
    internal static unsafe float VecSum(float* Vector, int VectorLength, int IndexScale)
    {
        float sum = 0f;
        float* p = Vector;
        for (int i = 0; i < VectorLength; i++)
        {
            sum = *p + sum;
            p = p + IndexScale;
        }
        return sum;
    }
    internal static unsafe float VecSumPow2(float* Vector, int VectorLength, int IndexScale)
    {
        float sum = 0f;
        float* p = Vector;
        for (int i = 0; i < VectorLength; i++)
        {
            // Each element is squared through IntegerPower(x, 2), which works out to x*x.
            sum = IntegerPower(*p, 2) + sum;
            p = p + IndexScale;
        }
        return sum;
    }
    internal static unsafe double VecSumPow2(double* Vector, int VectorLength, int IndexScale)
    {
        double sum = 0d;
        double* p = Vector;
        for (int i = 0; i < VectorLength; i++)
        {
            sum = IntegerPower(*p, 2) + sum;
            p = p + IndexScale;
        }
        return sum;
    }
    /// <summary>
    /// Hann window w[i] = 0.5*(1 - cos(2*pi*i/(N-1))), which is zero at both ends; for N = 5 it
    /// gives 0, 0.5, 1, 0.5, 0.
    /// </summary>
    internal static unsafe void hann(int N, double* w)
    {
        // With N = 1 the denominator is zero, so w[0] becomes 0/0, then cos(NaN), giving NaN.
        double denominator = N - 1;
        for (int i = 0; i < N; i++)
            w[i] = (1d - System.Math.Cos(i * 6.283185307179586 / denominator)) * 0.5;
    }
    internal static unsafe void hann(int N, float* w)
    {
        double denominator = N - 1;
        for (int i = 0; i < N; i++)
            w[i] = (float)((1d - System.Math.Cos(i * 6.283185307179586 / denominator)) * 0.5);
    }
    internal static unsafe int GetIndOfMinVec(float* Vector, int VectorLength)
    {
        // Element 0 is read before the loop, so VectorLength must be at least 1; with zero the
        // function still reads Vector[0] and returns index 0.
        float minValue = *Vector;
        int minIndex = 0;
        for (int i = 0; i < VectorLength; i++)
        {
            float value = Vector[i];
            // The strict comparison keeps the first of equal minima: [3, 1, 1] yields index 1.
            if (minValue > value)
            {
                minValue = value;
                minIndex = i;
            }
        }
        return minIndex;
    }
    internal static unsafe float GetValOfMinVec(float* Vector, int VectorLength)
    {
        // Same scan as GetIndOfMinVec, returning the value instead of its position; Vector[0] is
        // read even when the length is zero.
        float minValue = *Vector;
        for (int i = 0; i < VectorLength; i++)
        {
            float value = Vector[i];
            if (minValue > value)
                minValue = value;
        }
        return minValue;
    }
    internal static unsafe void VecValMul(double* Vector, int VectorLength, double Val)
    {
        for (int i = 0; i < VectorLength; i++)
            Vector[i] = Vector[i] * Val;
    }
    internal static unsafe void VecValMul(float* Vector, int VectorLength, float Val)
    {
        for (int i = 0; i < VectorLength; i++)
            Vector[i] = Vector[i] * Val;
    }
    /// <summary>
    /// Each element is read before Res at the same index is written, so Res may be the same buffer
    /// as Vector.
    /// </summary>
    internal static unsafe void VecValMul(float* Vector, int VectorLength, float Val, float* Res)
    {
        for (int i = 0; i < VectorLength; i++)
            Res[i] = Vector[i] * Val;
    }
    internal static unsafe void VecVecMul(float* Vec1, float* Vec2, int VectorLength)
    {
        // Vec1 is overwritten with the element-wise product; Vec2 is only read.
        for (int i = 0; i < VectorLength; i++)
            Vec1[i] = Vec2[i] * Vec1[i];
    }
    internal static unsafe void VecValDiv(float* Vector, int VectorLength, float Val)
    {
        // Division by zero follows IEEE float rules, giving infinities or NaN instead of throwing.
        for (int i = 0; i < VectorLength; i++)
            Vector[i] = Vector[i] / Val;
    }
    internal static unsafe void VecValAdd(float* Vector, int VectorLength, float Val)
    {
        for (int i = 0; i < VectorLength; i++)
            Vector[i] = Vector[i] + Val;
    }
    internal static unsafe void VecValDiv(float* Vector, int VectorLength, float Val, float* Res)
    {
        // As with the multiply overload, Res may alias Vector because each index is read before it
        // is written.
        for (int i = 0; i < VectorLength; i++)
            Res[i] = Vector[i] / Val;
    }
    internal static unsafe void VecFillVal(float* Vector, int VectorLength, float Val)
    {
        for (int i = 0; i < VectorLength; i++)
            Vector[i] = Val;
    }
    /// <summary>
    /// Hamming window 0.54 - 0.46*cos(2*pi*i/(N-1)); for N = 5 it gives 0.08, 0.54, 1.0, 0.54,
    /// 0.08, and N = 1 gives NaN as in hann.
    /// </summary>
    internal static unsafe void hamming(int N, float* w)
    {
        double denominator = N - 1;
        for (int i = 0; i < N; i++)
            w[i] = (float)(0.54 - System.Math.Cos(i * 6.283185307179586 / denominator) * 0.46);
    }
    internal static unsafe void hamming(int N, double* w)
    {
        double denominator = N - 1;
        for (int i = 0; i < N; i++)
            w[i] = 0.54 - System.Math.Cos(i * 6.283185307179586 / denominator) * 0.46;
    }
    internal static unsafe float GetValOfMaxVec(float* Vector, int VectorLength)
    {
        // Element 0 is read first, so a zero length still dereferences Vector; ties keep the
        // earlier maximum.
        float maxValue = *Vector;
        for (int i = 0; i < VectorLength; i++)
        {
            float value = Vector[i];
            if (maxValue < value)
                maxValue = value;
        }
        return maxValue;
    }
    internal static unsafe void VecValMultiple(float* Vector, int VectorLength, float Val)
    {
        // Multiplies in place, the same result as VecValMul.
        for (int i = 0; i < VectorLength; i++)
            Vector[i] = Vector[i] * Val;
    }
    /// <summary>
    /// Piecewise-linear interpolation of the curve (X1, Y1) at the points X2, written to Res; both
    /// X arrays must be ascending because j only moves forward, giving one pass over each.
    /// </summary>
    internal static unsafe void MyFit(float* X1, float* Y1, int Size1, float* X2, int Size2, float* Res)
    {
        // Clears every output slot before the single forward pass fills them.
        for (int n = 0; n < Size2; n++)
            Res[n] = 0f;
        int j = 0;
        int i = 0;
        while (i < Size2)
        {
            float x = X2[i];
            // After this loop X1[j-1] < x <= X1[j], so the interpolation denominator below is
            // never zero, even if X1 repeats values.
            while (j < Size1 && x > X1[j])
                j = j + 1;
            // Once x lies beyond the last X1 the walk stops; the loop after it fills the remaining
            // outputs with the last Y1.
            if (j >= Size1)
                break;
            if (j > 0)
            {
                float x0 = X1[j - 1];
                float y0 = Y1[j - 1];
                // Linear blend between the neighbouring points, computed in double; for X1 = [0,
                // 10], Y1 = [0, 100] and x = 5 it gives 5*100/10 + 0 = 50.
                Res[i] = (float)(((double)x - x0) * ((double)Y1[j] - y0) / ((double)X1[j] - x0) + y0);
            }
            else
                Res[i] = *Y1;
            i = i + 1;
        }
        for (; i < Size2; i++)
            Res[i] = Y1[Size1 - 1];
    }
    /// <summary>
    /// Double-precision twin of the float MyFit, with the same ordering rules and end clamping.
    /// </summary>
    internal static unsafe void MyFit(double* X1, double* Y1, int Size1, double* X2, int Size2, double* Res)
    {
        for (int n = 0; n < Size2; n++)
            Res[n] = 0d;
        int j = 0;
        int i = 0;
        while (i < Size2)
        {
            double x = X2[i];
            while (j < Size1 && x > X1[j])
                j = j + 1;
            if (j >= Size1)
                break;
            if (j > 0)
            {
                double x0 = X1[j - 1];
                double y0 = Y1[j - 1];
                Res[i] = (x - x0) * (Y1[j] - y0) / (X1[j] - x0) + y0;
            }
            else
                Res[i] = *Y1;
            i = i + 1;
        }
        for (; i < Size2; i++)
            Res[i] = Y1[Size1 - 1];
    }
    internal static unsafe void check_sum(float* mas, int length, float* res)
    {
        *res = 0f;
        for (int i = 0; i < length; i++)
            *res = mas[i] + *res;
    }
    /// <summary>
    /// Exponentiation by squaring: one multiply per set bit of |_Y|, with _X squared between bits.
    /// </summary>
    internal static double IntegerPower(double _X, int _Y)
    {
        uint n;
        double x;
        if (_Y >= 0)
            n = (uint)_Y;
        else
            n = (uint)(-_Y);
        x = 1d;
        while (true)
        {
            // For 3 to the 5th, n = 101 in binary: x = 3, then _X becomes 9 and then 81, and the
            // final set bit gives x = 3*81 = 243.
            if ((n & 1) != 0)
                x = x * _X;
            n = n >> 1;
            // Stopping before the next squaring avoids one multiply that would go unused; _Y = 0
            // leaves x = 1 for any _X.
            if (n == 0)
                break;
            _X = _X * _X;
        }
        // Negative exponents reuse the positive result and take its reciprocal, so 2 to the -3 is
        // 1/8.
        if (_Y < 0)
            return 1d / x;
        return x;
    }
    internal static float IntegerPower(float _X, int _Y)
    {
        uint n;
        float x;
        if (_Y >= 0)
            n = (uint)_Y;
        else
            n = (uint)(-_Y);
        x = 1f;
        while (true)
        {
            if ((n & 1) != 0)
                x = x * _X;
            n = n >> 1;
            if (n == 0)
                break;
            _X = _X * _X;
        }
        // The float version forms the reciprocal in double before narrowing it to float.
        if (_Y < 0)
            return (float)(1d / x);
        return x;
    }
    internal static float log10f(float _X)
    {
        return (float)System.Math.Log10(_X);
    }
    internal static float powf(float _X, float _Y)
    {
        return (float)System.Math.Pow(_X, _Y);
    }
    internal static float log10(float _X)
    {
        return (float)System.Math.Log10(_X);
    }
    internal static unsafe bool PointeesEqual(int* _Left, int* _Right)
    {
        return *_Left == *_Right;
    }
    /// <summary>
    /// Returns -1 as the end-of-file marker.
    /// </summary>
    internal static int EndOfFile()
    {
        return -1;
    }

    /// <summary>
    /// Frees the five buffers the struct points to; the struct itself is not freed and its pointers
    /// are left as they were, so it must not be used afterwards.
    /// </summary>
    internal static unsafe void wrest_vox_release(wrest_vox_params* @params)
    {
        free(@params->array_pos);
        free(@params->half_indexVec);
        free(@params->quarter_indexVec);
        free(@params->waux);
        free(@params->indexVec);
    }

    /// <summary>
    /// Tracks signal power with separate smoothing for rising and falling input: each sample is
    /// squared, and the running power moves toward it with weight alpha when the square is larger,
    /// or beta otherwise.
    /// </summary>
    internal static unsafe float exp_averaging(float* buf, int step_size, float power_out, float alpha, float beta)
    {
        int i;
        i = 0;
        // A step_size of zero or less skips the loop and returns power_out unchanged, so the
        // result can seed power_out for the next buffer.
        if (0 < step_size)
        {
            do
            {
                float power_in;
                double t;
                float square;
                t = *(buf + i);
                square = (float)(t * t);
                power_in = square;
                if (power_in > power_out)
                    power_out = (float)((1d - alpha) * power_in + (double)power_out * alpha);
                else
                    power_out = (float)((1d - beta) * power_in + (double)power_out * beta);
                i = i + 1;
            }
            while (i < step_size);
        }
        return power_out;
    }

    internal static unsafe void compressor_reinit(compressor_params* @params, int compression_type)
    {
        float* temp_res_dbl;
        float* p_dbl;
        // Twenty bytes hold five floats each: p_dbl holds the input breakpoints and temp_res_dbl
        // the output level for each.
        p_dbl = (float*)malloc(20);
        temp_res_dbl = (float*)malloc(20);
        // Only type 2 uses its own upper breakpoints; every other type value takes this first
        // table.
        if (compression_type != 2)
        {
            *p_dbl = -90;
            *(p_dbl + 1) = -40;
            *(p_dbl + 2) = -29;
            *(p_dbl + 3) = -17.5f;
            *(p_dbl + 4) = 0;
            *temp_res_dbl = -90;
            *(temp_res_dbl + 1) = -51;
            *(temp_res_dbl + 2) = -27.5f;
            *(temp_res_dbl + 3) = -17.5f;
            *(temp_res_dbl + 4) = -15;
        }
        else
        {
            *p_dbl = -90;
            *(p_dbl + 1) = -40;
            *(p_dbl + 2) = -29;
            *(p_dbl + 3) = -11;
            *(p_dbl + 4) = 0;
            *temp_res_dbl = -90;
            *(temp_res_dbl + 1) = -51;
            *(temp_res_dbl + 2) = -27.5f;
            *(temp_res_dbl + 3) = -13;
            *(temp_res_dbl + 4) = -12;
        }
        // Maps each of the waux_size entries of volumef_old through the five-point curve into
        // compression_vol; inputs below the first breakpoint take its output, and inputs above the
        // last take the last output.
        MyFit(p_dbl, temp_res_dbl, 5, @params->volumef_old, @params->waux_size, @params->compression_vol);
        free(p_dbl);
        free(temp_res_dbl);
        // pow(10d, 0) reaches IntegerPower with exponent 0 and yields 1, so types 2 and 3 set
        // makeup_old to 1; other types leave it unchanged.
        if (compression_type == 2)
        {
            @params->makeup_old = (float)pow(10d, 0);
        }
        else
        {
            if (compression_type == 3)
            {
                @params->makeup_old = (float)pow(10d, 0);
            }
        }
    }

    internal static unsafe void compressor_release(compressor_params* @params)
    {
        // Frees the four buffers the struct points to; the struct itself is not freed.
        free(@params->volumef_old);
        free(@params->compression_vol);
        free(@params->agc_noise);
        free(@params->VolX);
    }

    internal static unsafe void fine_timbre_release_double(fine_timbre_params_double* @params)
    {
        LPC_params_double* lpc;
        LPC_params_double* lpcLin;
        lpc = @params->pLPC;
        // Each LPC object is passed to afu and then deleted, and only when its pointer is
        // non-null.
        if (lpc != null)
        {
            afu(lpc);
            delete(lpc);
        }
        lpcLin = @params->pLPC_lin;
        if (lpcLin != null)
        {
            afu(lpcLin);
            delete(lpcLin);
        }
        // The fifteen remaining buffers are each passed to bnk without any null checks here.
        bnk(@params->p_wdpearly_vox_proc);
        bnk(@params->p_waux_proc);
        bnk(@params->p_wdpBasePitch);
        bnk(@params->p_voxhighpart_proc);
        bnk(@params->pLowPassBin_voc);
        bnk(@params->p_wdp_through);
        bnk(@params->p_wexcite_proc);
        bnk(@params->p_wout_proc);
        bnk(@params->p_wdp_aux);
        bnk(@params->pNSig);
        bnk(@params->pColorNoise);
        bnk(@params->p_dec_array);
        bnk(@params->pFilteredPitch);
        bnk(@params->pOutPower2);
        bnk(@params->pOutPowerLowPass);
    }
    internal static unsafe void* DeleteLpcParamsDouble(LPC_params_double* @this, uint flags)
    {
        // afu runs every time, but the object is deleted only when bit 0 of flags is set; the same
        // address is returned in both cases.
        afu(@this);
        if ((flags & 1) != 0)
        {
            delete(@this);
        }
        return @this;
    }

    internal static unsafe void fine_timbre_release(fine_timbre_params* @params)
    {
        LPC_params* lpc;
        LPC_params* lpcLin;
        lpc = @params->pLPC;
        if (lpc != null)
        {
            // Float variant of the release above, using aga where the double version uses afu.
            aga(lpc);
            delete(lpc);
        }
        lpcLin = @params->pLPC_lin;
        if (lpcLin != null)
        {
            aga(lpcLin);
            delete(lpcLin);
        }
        bnk(@params->p_wdpearly_vox_proc);
        bnk(@params->p_waux_proc);
        bnk(@params->p_wdpBasePitch);
        bnk(@params->p_voxhighpart_proc);
        bnk(@params->pLowPassBin_voc);
        bnk(@params->p_wdp_through);
        bnk(@params->p_wexcite_proc);
        bnk(@params->p_wout_proc);
        bnk(@params->p_wdp_aux);
        bnk(@params->pNSig);
        bnk(@params->pColorNoise);
        bnk(@params->p_dec_array);
        bnk(@params->pFilteredPitch);
        bnk(@params->pOutPower2);
        bnk(@params->pOutPowerLowPass);
    }
    internal static unsafe void* DeleteLpcParams(LPC_params* @this, uint flags)
    {
        // aga always runs; deletion depends on bit 0 of flags, and @this is returned either way.
        aga(@this);
        if ((flags & 1) != 0)
        {
            delete(@this);
        }
        return @this;
    }

    /// <summary>
    /// Fills a[0..order] with prediction coefficients, so a needs order+1 slots; returns order+1 on
    /// success and 0 when autocorr or levinson fails.
    /// </summary>
    internal static unsafe int lpc(double* x, int x_size, double* a, int order)
    {
        int n;
        double* r;
        n = order + 1;
        // The byte count is order+1 times 8; for values above 536870911, including a negative
        // order+1 that becomes huge as uint, uint.MaxValue is requested instead, so n*8 cannot
        // wrap around 32 bits.
        r = (double*)bog((uint)n <= 536870911U ? (uint)(n * 8) : uint.MaxValue);
        // n is reused to hold the count autocorr reports, which is order+1 or 0.
        n = autocorr(x, x_size, r, order);
        if (n > 0)
            n = levinson(r, order + 1, a, order);
        // r is handed to bnk on both success and failure paths.
        bnk(r);
        return n;
    }

    /// <summary>
    /// Autocorrelation of x at lags 0 to order, into r. Returns the count of values, order+1, or 0
    /// when x is shorter than order+1 samples or silent, which lpc reads as failure.
    /// </summary>
    internal static unsafe int autocorr(double* x, int x_size, double* r, int order)
    {
        if (order < 0 || x_size <= order)
            return 0;
        for (int k = 0; k <= order; k++)
        {
            double sum = 0d;
            // Sums are raw products, not divided by the number of terms; for x = [1, 2, 3] and
            // order 1, r[0] = 1+4+9 = 14 and r[1] = 2*1 + 3*2 = 8.
            for (int i = k; i < x_size; i++)
                sum = sum + x[i] * x[i - k];
            r[k] = sum;
        }
        // r[0] is the total energy, so an all-zero input fails here rather than in levinson.
        if (*r <= 0d)
            return 0;
        return order + 1;
    }

    /// <summary>
    /// Levinson-Durbin recursion: from n autocorrelation values r it solves for the prediction
    /// coefficients a[0..order], with a[0] = 1, so that filtering by a leaves the prediction error.
    /// Returns order+1, or 0 when n holds fewer than order+1 values or the error power stops being
    /// positive (r is then no autocorrelation).
    /// </summary>
    internal static unsafe int levinson(double* r, int n, double* a, int order)
    {
        if (n <= order || *r <= 0d)
            return 0;
        // Old coefficients are copied before each update, because updating a[j] in place would
        // read a[i-j] values already changed in the same pass.
        double* previous = stackalloc double[order + 1];
        double error = *r;
        *a = 1d;
        for (int i = 1; i <= order; i++)
            a[i] = 0d;
        for (int i = 1; i <= order; i++)
        {
            double acc = r[i];
            for (int j = 1; j < i; j++)
                acc = acc + a[j] * r[i - j];
            // Reflection coefficient for this order; with r = [14, 8] and order 1, acc = 8 and k =
            // -8/14, about -0.571, so a = [1, -0.571].
            double k = -acc / error;
            for (int j = 0; j < i; j++)
                previous[j] = a[j];
            for (int j = 1; j < i; j++)
                a[j] = previous[j] + k * previous[i - j];
            a[i] = k;
            // The error shrinks by (1 - k*k); in the example 14*(1 - 0.327) is about 9.43, and it
            // stays positive only while |k| < 1.
            error = error * (1d - k * k);
            if (error <= 0d)
                return 0;
        }
        return order + 1;
    }
    /// <summary>
    /// Runs X through the filter with numerator b and denominator a, both of length order+1,
    /// writing Y; a[0] is not divided out, so it is taken to be 1.
    /// </summary>
    internal static unsafe void filter(double* X, int MX, double* a, double* b, int order, double* Z, double* Y)
    {
        if (0 < MX)
        {
            // Z holds order state values that persist between calls, so consecutive blocks filter
            // as one continuous stream.
            double b_last = b[order];
            double a_last = a[order];
            double* z_last = Z + order - 1;
            for (int j = 0; j < MX; j++)
            {
                double x = X[j];
                // Each sample is read before Y[j] is written, so Y may be the same buffer as X.
                double y = *b * x + *Z;
                for (int i = 1; i < order; i++)
                    Z[i - 1] = b[i] * x + Z[i] - a[i] * y;
                *z_last = x * b_last - y * a_last;
                Y[j] = y;
            }
        }
    }
}
