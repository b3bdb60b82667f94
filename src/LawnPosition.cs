/*
 * Plain settable pair of row and column numbers, with no range checks.
 */
namespace PvZRHModfied
{
    // 召唤页草坪格子的位置
    public class LawnPosition
    {
        public int Row { get; set; }
        public int Column { get; set; }
    }
}
