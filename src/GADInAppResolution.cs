/*
 * Four in-app purchase resolutions: success first at 0, then failure, invalid product and
 * cancelled.
 */
using UnityEngine;

public enum GADInAppResolution
{
	RESOLUTION_SUCCESS,
	RESOLUTION_FAILURE,
	RESOLUTION_INVALID_PRODUCT,
	RESOLUTION_CANCELLED,
}
