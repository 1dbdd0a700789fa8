/*
 * Boss that uses ShareboardAI unchanged and adds no overrides of its own.
 */
using UnityEngine;

public class boss_10105_2_1011 : ShareboardAI
{
}
