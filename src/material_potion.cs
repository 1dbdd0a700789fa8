/*
 * Two serializable enums: BlendMode with six values from 0, and Brightness with three.
 */
using UnityEngine;

[System.Serializable]
public enum BlendMode {
	Copy = 0,
	Multiply = 1,
	MultiplyDouble = 2,
	Add = 3,
	AddSmoooth = 4,
	Blend = 5
}

[System.Serializable]
public enum Brightness {
	Fog = 0,
	Normal = 1,
	None = 2
}
