/*
 * Bundles one immutable integer array and six two-dimensional integer arrays, passed in together
 * through the constructor and read back through matching getters. Nothing in the class reads or
 * checks their contents.
 */
using System.Collections.Immutable;
using System.Data.SqlTypes;

namespace ExtraClasses
{
    public class ArrayDatabaseData
    {
        private ImmutableArray<int> constregodataorder;
        private int[,] constregodataorder2d;
        private int[,] constregodataorder2d64;
        private int[,] constregodatainvert2dv1;
        private int[,] constregodatainvert2dv2;
        private int[,] constregodatainvert2dv3;
        private int[,] constregodatabitswapbetweenbytes;

        /// <summary>
        /// Stores the references it receives without copying, so the caller and this object share
        /// the same two-dimensional arrays. No dimensions or null values are checked.
        /// </summary>
        public ArrayDatabaseData(ImmutableArray<int> m_constregodataorder, 
                                    int[,] m_constregodataorder2d,
                                    int[,] m_constregodataorder2d64,
                                    int[,] m_constregodatainvert2dv1,
                                    int[,] m_constregodatainvert2dv2,
                                    int[,] m_constregodatainvert2dv3,
                                    int[,] m_constregodatabitswapbetweenbytes)
        {
            constregodataorder = m_constregodataorder;
            constregodataorder2d = m_constregodataorder2d;
            constregodataorder2d64 = m_constregodataorder2d64;
            constregodatainvert2dv1 = m_constregodatainvert2dv1;
            constregodatainvert2dv2 = m_constregodatainvert2dv2;
            constregodatainvert2dv3 = m_constregodatainvert2dv3;
            constregodatabitswapbetweenbytes = m_constregodatabitswapbetweenbytes;
        }

        public ImmutableArray<int> Constregodataorder { get { return constregodataorder; } }

        /// <summary>
        /// Each int[,] getter hands out the stored array itself, so writing to an element through a
        /// getter changes what every other holder of this object sees. Only Constregodataorder,
        /// being an ImmutableArray, cannot be altered that way.
        /// </summary>
        public int[,] Constregodataorder2d { get { return constregodataorder2d; } }

        public int[,] Constregodataorder2d64 { get { return constregodataorder2d64; } }

        public int[,] Constregodatainvert2dv1 { get { return constregodatainvert2dv1; } }

        public int[,] Constregodatainvert2dv2 { get { return constregodatainvert2dv2; } }

        public int[,] Constregodatainvert2dv3 { get { return constregodatainvert2dv3; } }

        public int[,] Constregodatabitswapbetweenbytes { get { return constregodatabitswapbetweenbytes; } }

    }
}
