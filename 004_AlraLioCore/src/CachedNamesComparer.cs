/*
 * Orders file names by the integer before the first dot, so "9.x" sorts before "12.x". A
 * non-numeric prefix makes Int64.Parse throw.
 */
using System;
using System.Collections.Generic;

namespace AlraLioCore
{
    sealed class CachedNamesComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            var xSplited = x.Split('.');
            var ySplited = y.Split('.');

            var tx = Int64.Parse(xSplited[0]);
            var ty = Int64.Parse(ySplited[0]);

            if (tx == ty) return 0;
            return tx < ty ? -1 : 1;
        }
    }
}
