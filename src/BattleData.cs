using UnityEngine;

/*! @brief 스킬의 속성 : 효과 순서대로 */
public enum SKILLTYPE
{
	/* 공격 */
	ATT,
	/* 버프 */
	BUFF,
	/* 회복 */
	HEAL,
	/* 기타 */
	ETC
}

/*! @brief 스킬 효과 타입 */
public enum BUFFTYPE
{
	/** 기절 */
	STUN,
	/** 방어력증가 */
	DEFENCE,
	/** 공격력증가 */
	ATTACK,
	/** 흡혈 */
	DRAIN,
	/** 회복 */
	HEAL,
	/** 그룹룬잠금 */
	RUNE_LOCK,	
}

/* 내가 객체를 선택할 때 사용 */
public enum ScreenPosition
{
	UpperLeft,		//상좌
	UpperMiddle,	//상중
	UpperRight,		//상우
	Left,			//좌
	Middle,			//중
	Right,			//우
	LowerLeft,		//하좌
	LowerMiddle,	//하중
	LowerRight		//하우
}
