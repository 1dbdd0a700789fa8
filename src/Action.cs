using UnityEngine;

//각 hench의 행동을 나타내는 enum
public enum ACTION{
	INVALID,
	STAND,
	ATTACK,
	DEATH,
	HEAL,
	SKILL
}

//턴의 개념을 갖는 enum
public enum CurTurn
{
	Player,
	Enemy
}
