/*
 * An immutable pair of integer grid coordinates, used for entity positions and occupied cells.
 */
namespace GalsaNia.Core.Game
{
    public struct Cell
    {
        public readonly int X;
        public readonly int Y;

        public Cell(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
