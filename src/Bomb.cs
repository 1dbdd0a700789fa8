using UnityEngine;
using System.Collections;

/// <summary>
/// Base of every bomb on the board. A shape component (BombColumn, BombRow, BombCross,
/// BombCrossExpansion, BombCrossStar, BombDot or ClustBomb) sits on the rune that became a bomb,
/// and a kind component (AntiBomb, HealBomb, ...) may sit beside it and hook the events below.
/// When its turn comes in BOMB_EXPLOSION, the rune's DelegateBombDelete runs Explosion: the shape
/// fills bombSystem.bombsExplosionList, the lasers play, and BombSystem then hands the list to
/// PuzzleManager to pop. The bomb's own cell is always in its list, so IsRazerPlay lets
/// OnlyDeleteRune pop it as a rune instead of queueing it again.
/// </summary>
public abstract class Bomb : MonoBehaviour
{
    public delegate void BombEvent();
    public delegate IEnumerator BombCoroutineEvent();

    /// <summary>
    /// The board is 6 x 6; shapes stop at its edges.
    /// </summary>
    protected const int BOARD_SIZE = 6;

    /// <summary>
    /// How long the lasers stay before the blast goes on.
    /// </summary>
    const float RAZER_TIME = 0.2f;

    public Rune rune;
    public BombSystem bombSystem;
    public PuzzleManager puzzleManager;

    public BOMB BombType = BOMB.INVALID;
    public BOMB_LEVEL levelOfBomb = BOMB_LEVEL.INVALID;
    public BOMB_TYPE BombexplosionType = BOMB_TYPE.INVALID;
    public Rune.PERMISSION BombPermission = Rune.PERMISSION.INVALID;

    /// <summary>
    /// Set once the bomb has started exploding (its lasers); from then on it is popped like a rune.
    /// </summary>
    public bool IsRazerPlay = false;
    /// <summary>
    /// A before-delete coroutine that sets this must also set IsCompeleteWarp when it is done; the
    /// explosion waits for it.
    /// </summary>
    public bool IsBeforePlay = false;
    public bool IsCompeleteWarp = false;

    /// <summary>
    /// Runs once the shape has filled the explosion list, before the lasers.
    /// </summary>
    public BombEvent EventDelegateAfterBombsSearch;
    /// <summary>
    /// Each one runs to its end after the lasers, before the exploded runes are popped.
    /// </summary>
    public BombCoroutineEvent EventDelegateBeforeDeleteByCoroutine;
    /// <summary>
    /// Runs last, when the explosion is over.
    /// </summary>
    public BombEvent EventDelegateAfterEffect;

    protected void Awake()
    {
        // SetBomb is called right after AddComponent, before Start, and needs the rune.
        rune = GetComponent<Rune>();
    }

    public virtual void Start()
    {
        // BombSystem sits on the PuzzleManager object.
        GameObject puzzleObject = GameObject.Find("PuzzleManager");
        puzzleManager = puzzleObject.GetComponent<PuzzleManager>();
        bombSystem = puzzleObject.GetComponent<BombSystem>();
    }

    public virtual void OnDestroy()
    {
        if (rune != null)
        {
            rune.DelegateBombDelete -= Explosion;
        }
    }

    /// <summary>
    /// Turns the rune into a bomb of this shape: kind, level and owner, its icon, and the
    /// explosion it runs when deleted. A boost bomb, once placed, is the same as any other.
    /// </summary>
    public void SetBomb(BOMB_TYPE explosionType, BOMB_LEVEL level, Rune.PERMISSION permission, BOMB kind, bool isBoostBomb)
    {
        BombexplosionType = explosionType;
        BombPermission = permission;
        setBombData(kind, level);

        rune.kindType = Rune.KINDTYPE.BOMB;
        rune.IsBomb = true;
        // Bombs never flash, as in Rune.Start.
        rune.IsFlash = false;
        rune.DelegateBombDelete = Explosion;

        SetIcon(BombType, levelOfBomb, BombexplosionType);
    }

    /// <summary>
    /// Sets the bomb's kind and level; the rune takes the kind too, which picks its explosion
    /// effect.
    /// </summary>
    public void setBombData(BOMB kind, BOMB_LEVEL level)
    {
        BombType = kind;
        levelOfBomb = level;
        rune.BombType = kind;
    }

    /// <summary>
    /// The icon of the bomb's kind and level, e.g. "bomb_heal_level2".
    /// </summary>
    public void SetIcon()
    {
        rune.Sprt_type.spriteName = "bomb_" + BombType.ToString().ToLower() + "_" + levelOfBomb.ToString().ToLower();
    }

    /// <summary>
    /// Like SetIcon(), for the kind and level given; a line bomb also shows its direction, e.g.
    /// "bomb_anti_level1_column".
    /// </summary>
    public void SetIcon(BOMB kind, BOMB_LEVEL level, BOMB_TYPE explosionType)
    {
        string spriteName = "bomb_" + kind.ToString().ToLower() + "_" + level.ToString().ToLower();
        if (explosionType == BOMB_TYPE.COLUMN || explosionType == BOMB_TYPE.ROW)
        {
            spriteName += "_" + explosionType.ToString().ToLower();
        }
        rune.Sprt_type.spriteName = spriteName;
    }

    /// <summary>
    /// Adds to bombSystem.bombsExplosionList the runes the blast from cell (x, y) takes, the
    /// bomb's own cell included.
    /// </summary>
    public abstract void Bombs(int x, int y);

    /// <summary>
    /// Starts the lasers: from the bomb along each straight line of its blast to the last rune
    /// taken on it. Returns how long they play.
    /// </summary>
    public virtual float RazerEffect()
    {
        bool[,] taken = new bool[BOARD_SIZE, BOARD_SIZE];
        for (int i = 0; i < bombSystem.bombsExplosionList.Count; i++)
        {
            Rune target = bombSystem.bombsExplosionList[i].RuneComp;
            taken[target.PosX, target.PosY] = true;
        }

        int lasers = 0;
        for (int dx = -1; dx <= 1; dx++)
        {
            for (int dy = -1; dy <= 1; dy++)
            {
                if (dx == 0 && dy == 0)
                {
                    continue;
                }
                int x = rune.PosX;
                int y = rune.PosY;
                // Walks while the next cell on the line is taken.
                while (IsOnBoard(x + dx, y + dy) && taken[x + dx, y + dy])
                {
                    x += dx;
                    y += dy;
                }
                if (x == rune.PosX && y == rune.PosY)
                {
                    continue;
                }
                puzzleManager.LineDraw.AddLaser(name + "_laser" + lasers, transform.position, puzzleManager.GetRuneInfo(x, y).Rune.transform.position);
                lasers++;
            }
        }
        puzzleManager.LineDraw.DrawLasers();

        return RAZER_TIME;
    }

    /// <summary>
    /// Rune.DelegateBombDelete: the whole explosion of this bomb, run by Rune.SetDeleteBomb.
    /// </summary>
    IEnumerator Explosion(int combocount = 0, bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false)
    {
        IsRazerPlay = true;
        Bombs(rune.PosX, rune.PosY);

        // Every rune the blast takes plays the bomb's explosion when it pops; bombs keep their
        // own kind, so they explode as themselves.
        for (int i = 0; i < bombSystem.bombsExplosionList.Count; i++)
        {
            Rune target = bombSystem.bombsExplosionList[i].RuneComp;
            target.ExplosionByBomb = true;
            target.ByBomb = rune;
            if (target.kindType != Rune.KINDTYPE.BOMB)
            {
                target.BombType = BombType;
            }
        }

        if (EventDelegateAfterBombsSearch != null)
        {
            EventDelegateAfterBombsSearch();
        }

        yield return new WaitForSeconds(RazerEffect());
        puzzleManager.LineDraw.DestroyLasers();

        if (EventDelegateBeforeDeleteByCoroutine != null)
        {
            // Invoking the delegate itself would run only the last coroutine, so each one is run
            // in turn.
            foreach (BombCoroutineEvent beforeDelete in EventDelegateBeforeDeleteByCoroutine.GetInvocationList())
            {
                yield return StartCoroutine(beforeDelete());
            }
        }
        while (IsBeforePlay && !IsCompeleteWarp)
        {
            yield return null;
        }

        if (EventDelegateAfterEffect != null)
        {
            EventDelegateAfterEffect();
        }
    }

    /// <summary>
    /// Adds the rune at (x, y) to the explosion list, once; cells off the board or empty are
    /// skipped.
    /// </summary>
    protected void AddExplosion(int x, int y)
    {
        if (!IsOnBoard(x, y) || y >= puzzleManager.GetRuneList(x).Count)
        {
            return;
        }
        PuzzleManager.RuneInfo info = puzzleManager.GetRuneInfo(x, y);
        if (info == null || bombSystem.bombsExplosionList.Contains(info))
        {
            return;
        }
        bombSystem.bombsExplosionList.Add(info);
    }

    protected static bool IsOnBoard(int x, int y)
    {
        return x >= 0 && x < BOARD_SIZE && y >= 0 && y < BOARD_SIZE;
    }
}
