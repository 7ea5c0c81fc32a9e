/*
 * Computes a 32-bit hash of a string's UTF-16 characters. It reads them two at a time as ints,
 * alternating between two mixing lanes, and then combines the lanes into one value.
 */
using System.Diagnostics.CodeAnalysis;

namespace AlraLioCore.Helpers
{
    internal static class HashHelper
    {
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "т.к. метод используется в тестах")]
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", MessageId = "System.ArgumentOutOfRangeException")]
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.GC.KeepAlive")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", MessageId = "System.ArgumentNullException")]
        public static unsafe int GetHashCode32(string s)
        {
            fixed (char* str = s)
            {
                char* chPtr = str;
                // Both lanes start with 5381 in each 16-bit half. An empty string skips the loop
                // and returns only these seeds combined.
                int hash1 = (5381 << 16) + 5381;
                int hash2 = hash1;

                var numPtr = (int*)chPtr;
                // Consumes two chars per int, four per iteration across two lanes. An odd trailing
                // char is read together with the string's terminating null char.
                for (int length = s.Length; length > 0; length -= 4)
                {
                    // Each step multiplies the lane by 33 through a shift and an add, adds the
                    // lane shifted right by 27, and XORs in the next two characters.
                    hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ numPtr[0];
                    // For length 3, lane one takes chars 0 and 1, lane two takes char 2 with the
                    // terminator, and length drops to -1. For length 2, only lane one runs.
                    if (length <= 2)
                        break;
                    hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ numPtr[1];
                    numPtr += 2;
                }
                return hash1 + (hash2*1566083941);
            }
        }
    }
}
