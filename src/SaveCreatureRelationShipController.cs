/*
 * Empty base that SaveNpcRelationShipController extends with its relationship data.
 */
using System;

[Serializable]
public class SaveCreatureRelationShipController
{
}
