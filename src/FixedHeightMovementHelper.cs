/*
 * Adds nothing, so it uses MovementHelper's renderer-based ground offset unchanged.
 */
using UnityEngine;

public class FixedHeightMovementHelper : MovementHelper {

}
