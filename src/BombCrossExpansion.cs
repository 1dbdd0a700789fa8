using UnityEngine;

/// <summary>
/// The cross widened by one on each side: the three rows and three columns through the bomb and
/// its neighbours, e.g. (2,2) takes rows 1 to 3 and columns 1 to 3. Rows and columns past the edge
/// are simply missing.
/// </summary>
public class BombCrossExpansion : Bomb
{
    public override void Bombs(int x, int y)
    {
        for (int offset = -1; offset <= 1; offset++)
        {
            for (int i = 0; i < BOARD_SIZE; i++)
            {
                AddExplosion(i, y + offset);
                AddExplosion(x + offset, i);
            }
        }
    }
}
