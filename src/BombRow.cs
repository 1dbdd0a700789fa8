using UnityEngine;

/// <summary>
/// Line bomb that takes its whole row.
/// </summary>
public class BombRow : Bomb
{
    public override void Bombs(int x, int y)
    {
        for (int column = 0; column < BOARD_SIZE; column++)
        {
            AddExplosion(column, y);
        }
    }
}
