/*
 * After base setup, retypes the bomb and its rune as anti, reloads the bomb's data for that type,
 * then refreshes its icon.
 */
using UnityEngine;

public class AntiBomb : SpecialBomb
{
    public override void Start()
    {
        base.Start();

        bomb.BombType = rune.BombType = BOMB.ANTI;

        bomb.setBombData(bomb.BombType, bomb.levelOfBomb);//폭탄바뀌었을돼 스크립트도 바꾸어주기
        
        if (bomb.levelOfBomb == BOMB_LEVEL.LEVEL1){
			bomb.SetIcon (BOMB.ANTI,bomb.levelOfBomb,bomb.BombexplosionType);
		}
		else{
			bomb.SetIcon();
		}
    }
}
