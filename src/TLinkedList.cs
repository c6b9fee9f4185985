/*
 * Generic class with no members; nothing uses its type parameter.
 */
using UnityEngine;

public class TLinkedList<T> { }
