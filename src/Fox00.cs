/*
 * Declares an Animal subtype whose body is empty.
 */
using UnityEngine;

public class Fox00 : Animal
{
    




}
