/*
 * Six dialog outcomes, from YES to CLOSED, numbered implicitly from 0.
 */
using UnityEngine;

public enum AndroidDialogResult {
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
