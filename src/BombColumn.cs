using UnityEngine;

/// <summary>
/// Line bomb that takes its whole column.
/// </summary>
public class BombColumn : Bomb
{
    public override void Bombs(int x, int y)
    {
        for (int row = 0; row < BOARD_SIZE; row++)
        {
            AddExplosion(x, row);
        }
    }
}
