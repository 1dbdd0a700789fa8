/*
 * Activity result codes with Android's values: OK is -1, canceled 0, first user code 1.
 */
using UnityEngine;


public enum AdroidActivityResultCodes  {
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1
}
