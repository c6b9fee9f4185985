/*
 * Plain resource item that adds nothing to the ItemResource data blocks.
 */
using System;

[Serializable]
public class ItemResourceNormal : ItemResource
{
    
}
