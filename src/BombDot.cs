using UnityEngine;

/// <summary>
/// The cluster bomb's small bomb: it takes only its own cell.
/// </summary>
public class BombDot : Bomb
{
    public override void Bombs(int x, int y)
    {
        AddExplosion(x, y);
    }
}
