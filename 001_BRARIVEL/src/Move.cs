/// <summary>
/// Lists grid offsets ring by ring in order of Manhattan distance 0 to 4, where ring d holds 4d
/// cells. Taking the first GetMoveNodesAccessNum(range) entries of cMoveNodes therefore covers
/// every cell reachable within that many steps.
/// </summary>
static public class Move
{
    // 移動用ノード座標
    public static readonly SNodePos[] cMoveNodes = new SNodePos[]{
        new SNodePos(0, 0),
        new SNodePos(1, 0),
        new SNodePos(0, 1),
        new SNodePos(-1, 0),
        new SNodePos(0, -1),

        new SNodePos(2, 0),
        new SNodePos(1, 1),
        new SNodePos(0, 2),
        new SNodePos(-1, 1),
        new SNodePos(-2, 0),
        new SNodePos(-1, -1),
        new SNodePos(0, -2),
        new SNodePos(1, -1),

        new SNodePos(3, 0),
        new SNodePos(2, 1),
        new SNodePos(1, 2),
        new SNodePos(0, 3),
        new SNodePos(-1, 2),
        new SNodePos(-2, 1),
        new SNodePos(-3, 0),
        new SNodePos(-2, -1),
        new SNodePos(-1, -2),
        new SNodePos(0, -3),
        new SNodePos(1, -2),
        new SNodePos(2, -1),

        new SNodePos(4, 0),
        new SNodePos(3, 1),
        new SNodePos(2, 2),
        new SNodePos(1, 3),
        new SNodePos(0, 4),
        new SNodePos(-1, 3),
        new SNodePos(-2, 2),
        new SNodePos(-3, 1),
        new SNodePos(-4, 0),
        new SNodePos(-3, -1),
        new SNodePos(-2, -2),
        new SNodePos(-1, -3),
        new SNodePos(0, -4),
        new SNodePos(1, -3),
        new SNodePos(2, -2),
        new SNodePos(3, -1),
   };
    /// <summary>
    /// Running totals of the ring sizes, equal to 1 + 2r(r+1) for range r; range 2 gives 13, the
    /// centre plus 4 plus 8.
    /// </summary>
    private static readonly int[] cMoveNodesAccessNum = new int[]{
        1,
        1 + 4,
        1 + 4 + 8,
        1 + 4 + 8 + 12,
        1 + 4 + 8 + 12 + 16,
    };
    public static int GetMoveNodesAccessNum(int range)
    {
        // Ranges above 4 are clamped to the last entry, so range 7 gives 41, the whole table. The
        // range must not be negative.
        if (range >= cMoveNodesAccessNum.Length)
        {
            range = cMoveNodesAccessNum.Length - 1;
        }
        return cMoveNodesAccessNum[range];
    }
}
