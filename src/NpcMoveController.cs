/*
 * Declares an NPC subclass of MoveController that adds no members.
 */
using UnityEngine;
using UnityEngine.AI;

public class NpcMoveController : MoveController
{
	

}
