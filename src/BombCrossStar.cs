using UnityEngine;

/// <summary>
/// The cross with both diagonals through the bomb: every rune in line with it in the eight
/// directions, e.g. (2,2) also takes (0,0), (5,5), (0,4) and (4,0).
/// </summary>
public class BombCrossStar : Bomb
{
    public override void Bombs(int x, int y)
    {
        for (int i = 0; i < BOARD_SIZE; i++)
        {
            AddExplosion(i, y);
            AddExplosion(x, i);
            // AddExplosion skips the cells that fall off the board.
            AddExplosion(i, y + (i - x));
            AddExplosion(i, y - (i - x));
        }
    }
}
