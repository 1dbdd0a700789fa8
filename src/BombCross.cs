using UnityEngine;

/// <summary>
/// Takes its whole row and its whole column.
/// </summary>
public class BombCross : Bomb
{
    public override void Bombs(int x, int y)
    {
        for (int i = 0; i < BOARD_SIZE; i++)
        {
            AddExplosion(i, y);
            AddExplosion(x, i);
        }
    }
}
