/*
 * Lists three team values: Enemy is 0, Friend 1 and Self 2, by declaration order.
 */
using UnityEngine;

public enum PlayerTeam {
    Enemy,
    Friend,
	Self,
}
