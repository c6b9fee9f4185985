/*
 * Animal move controller with no behavior beyond its MoveController base.
 */
using UnityEngine;

public class AnimalMoveController : MoveController
{
}
