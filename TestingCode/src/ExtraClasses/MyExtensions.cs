/*
 * Returns a copy of the first two-dimensional array in an immutable array; an empty input makes
 * ElementAt throw.
 */
using System.Collections.Immutable;
using System.Linq;

namespace ExtraClasses
{
    public static class MyExtensions
    {
        public static int[,] To2dRoArray(this ImmutableArray<int[,]> array)
        {
            return (int[,]) array.ElementAt(0).Clone();
        }
    }
}
