/*
 * A cluster bomb that, when triggered at a cell, scans the rune grid column by column and turns a
 * set number of eligible runes into new bombs through the bomb system, then queues bomb cells on
 * the bomb system's shared explosion list. Start hooks setExplosionList to the bomb system's
 * delegate so that list is emptied when the event fires. Cells are chosen at random: some are
 * taken during the scan and others are held back for a second pass. ClustCreate picks the spawned
 * bomb's type and level from this bomb's level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClustBomb : Bomb
{
    const int MAKECLUSTBOMBCOUNT = 3;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        BombType = BOMB.NORMAL;
        rune.BombType = BOMB.NORMAL;
        rune.ExplosionByBomb = true;
        bombSystem.EventDelegateSetExplosionList += setExplosionList;

        puzzleManager.HitCount++;
    }

    public override void OnDestroy()
    {
    }

    public override void Bombs(int x, int y)
    {
        int nCountX;
        int nCountY;
        int count = MAKECLUSTBOMBCOUNT;
        // Level LEVEL1 makes five bombs; other levels make three.
        if (levelOfBomb == BOMB_LEVEL.LEVEL1)
            count += 2;

        // Reseeds Unity's generator from the system tick count on every call.
        Random.seed = System.Environment.TickCount;
        int rand_x = -1;
        int rand_y = -1;

        List<Vector2> listNRand = new List<Vector2>();

        for (  nCountX = 0; nCountX < puzzleManager.GetRuneListArray().Length;  ++nCountX)
        {
            // Stops scanning once enough bombs are made, so earlier columns are favoured.
            if(  count <= 0  ) { break;  }

            for(  nCountY = 0; nCountY < puzzleManager.GetRuneList( nCountX ).Count;  ++nCountY    )
            {
                if(    count <= 0    ) {    break;    }

                // Skips its own tile, empty cells, existing bombs and event runes.
                if(    nCountX == x && nCountY == y          || 
                        puzzleManager.GetRuneInfo(   nCountX, nCountY   ) == null        ||
                        puzzleManager.GetRuneInfo(   nCountX, nCountY   ).RuneComp.kindType == Rune.KINDTYPE.BOMB        ||
                        puzzleManager.GetRuneInfo(   nCountX, nCountY   ).RuneComp.mRuneType       == SkillData.RuneType.EVENT      )
                    continue;

                // The int overload excludes the upper bound, so each value is 0 or 1: both 1 (one
                // chance in four) takes the cell now, exactly one 1 (one in two) keeps it as a
                // fallback, and both 0 drops it.
                rand_x = Random.Range(0, 2);
                rand_y = Random.Range(0, 2);

                if( rand_x == 1 && rand_y == 1 )
                {
                    ClustCreate(  nCountX, nCountY   );
                    MakeBomb(     nCountX, nCountY   );
                    --count;
                }
                else if(rand_x == 1 || rand_y == 1)
                    listNRand.Add(new Vector2(nCountX, nCountY));
            }
        }

        // Fills the remaining count from fallback cells, removing each pick so no cell is chosen
        // twice, and stops early if they run out.
        if(  count > 0  )
        {
            for(  ;      count > 0;      --count)
            {                
                if( listNRand.Count <= 0 )                    
                    break;                

                int nRand = Random.Range(0, listNRand.Count-1);

                ClustCreate((int)listNRand[nRand].x,  (int)listNRand[nRand].y);
                MakeBomb(  (int)listNRand[nRand].x,  (int)listNRand[nRand].y);
                listNRand.RemoveAt(nRand);
            }           
        }

        // Adds this bomb's own cell after any spawned bombs.
        bombSystem.bombsExplosionList.Add( puzzleManager.GetRuneInfo(   rune.PosX,     rune.PosY   )   );        
    }
    private void ClustCreate(int nBoom_x = 0, int nBoom_y = 0)
    {
        
        // LEVEL1 spawns LEVEL1 DOT bombs, LEVEL2 spawns LEVEL1 bombs whose type is cast from 1 or
        // 2, and LEVEL3 spawns LEVEL2 ROW bombs; any other level spawns nothing.
        if (levelOfBomb == BOMB_LEVEL.LEVEL1)
        {
            bombSystem.ClustCreateBomb(nBoom_x, nBoom_y,   BOMB_TYPE.DOT, BOMB_LEVEL.LEVEL1);
        }
        else if (levelOfBomb == BOMB_LEVEL.LEVEL2)
        {
            bombSystem.ClustCreateBomb(nBoom_x, nBoom_y,   (BOMB_TYPE)Random.Range(1,3) , BOMB_LEVEL.LEVEL1);
        }
        else if (levelOfBomb == BOMB_LEVEL.LEVEL3)
        {
            bombSystem.ClustCreateBomb(nBoom_x, nBoom_y, BOMB_TYPE.ROW, BOMB_LEVEL.LEVEL2);
        }
    }

    public override float RazerEffect()
    {
        return base.RazerEffect();
    }
    public void MakeBomb(int _x = 0, int _y = 0)
    {
        // Only cells holding a bomb get past this check, and a bomb whose type is NORMAL is
        // skipped below.
        if( puzzleManager.GetRuneInfo(    _x, _y         ) != null && 
            puzzleManager.GetRuneInfo( _x, _y ).RuneComp.kindType != Rune.KINDTYPE.BOMB )
            return;

        Bomb nowBombType =          
            puzzleManager.GetRuneInfo(    _x, _y    ).RuneComp.GetComponent<Bomb>();

        if (nowBombType.BombType == BOMB.NORMAL)
            return;

        bombSystem.bombsExplosionList.Add( puzzleManager.GetRuneInfo(    _x, _y    ) );

    }

    public void setExplosionList()
    {
        bombSystem.bombsExplosionList.Clear();
    }
}
