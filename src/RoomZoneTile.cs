/*
 * Holds one tile's room-zone state: the room, connector and wall component on a terrain block,
 * floor and stair-top flags, and search bookkeeping. Color and ColorVis are recomputed on every
 * read, never cached. RecalculateColor ranks connector over wall over empty over room, and
 * RecalculateColorVis keeps that order but takes its palette from the build room manager and
 * splits room tiles by stair top, floor flag, outdoor status and room type. Clear resets only the
 * room and the two flags, and keeps the wall, connector and search data.
 */
using System;
using UnityEngine;

//RoomZoneTile
[Serializable]
public class RoomZoneTile
{
    public TerrainBlock TerrainBlock;
    public Room Room;
	public RoomConnector RoomConnector;
    public BuildComponentBase BuildComponentWall;

	public bool IsMarkedSearch;
    public int SearchID;
    public int LinkedWalls = 0;

	public bool IsFloor = false;
	public bool IsStairTop = false;





	//  ********************************************** Properties ***********************************************
	public Color Color { get { return RecalculateColor(); } }
	public Color ColorVis { get { return RecalculateColorVis(); } }


	//  ************************************** Fuctions *********************************************
	public void Clear()
	{
		Room = null;
		IsFloor = false;
		IsStairTop = false;
	}

	public Color RecalculateColor()
	{
		// A default Color is all zeros, so a branch that only sets alpha to zero, or no branch at
		// all, returns a fully transparent tile.
		Color _Color = new Color();

		if (RoomConnector != null)
		{
			_Color = Color.yellow;
		}
		else if (IsWall())
		{
			_Color = Color.red;
		}
		else if (Room == null)
		{
			_Color.a = 0.0f;
		}
		else
		{
			_Color = Color.blue;
		}

		return _Color;
	}

    public Color RecalculateColorVis()
    {
        Color _Color = new Color();

		if (RoomConnector != null)
		{
			// Whether a closed connector component is present decides which of the two connector
			// colors is shown.
			if (RoomConnector.BuildComponentConnectorClosed == null)
			{
				_Color = MainManager.BuildingManager.BuildRoomManager.CoorVisWallConnector;
			}
			else
			{
				_Color = MainManager.BuildingManager.BuildRoomManager.CoorVisWallConnectorClosed;
			}
		}
		else if (IsWall())
		{
			_Color = MainManager.BuildingManager.BuildRoomManager.ColorVisWall;
		}
		else if (Room == null)
		{
			_Color.a = 0.0f;
		}
		else if (IsStairTop)
		{
			_Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomStairTop;
		}
		else if(!IsFloor)
		{
			_Color.a = 0.0f;
		}
        else if (Room.TotalRoomInfo.IsOutDoors == true)
        {
            _Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomOutDoor;
        }
        else if (Room.TotalRoomInfo.RoomType == Room.ROOM_TYPE.DEFAULT)
        {
			_Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomDefault;
        }
        else if (Room.TotalRoomInfo.RoomType == Room.ROOM_TYPE.BED_ROOM)
        {
            _Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomBedRoom;
        }
        else if (Room.TotalRoomInfo.RoomType == Room.ROOM_TYPE.WORKSHOP)
        {
            _Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomWorkShop;
        }
        else if (Room.TotalRoomInfo.RoomType == Room.ROOM_TYPE.SCIENCELAB)
        {
            _Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomScienceLab;
        }
        else if (Room.TotalRoomInfo.RoomType == Room.ROOM_TYPE.COMMUNITY_ROOM)
        {
            _Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomCommunityRoom;
        }
        else if (Room.TotalRoomInfo.RoomType == Room.ROOM_TYPE.HOSPITAL_ROOM)
        {
            _Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomHospitalRoom;
        }
        else if (Room.TotalRoomInfo.RoomType == Room.ROOM_TYPE.PRISON_ROOM)
        {
            _Color = MainManager.BuildingManager.BuildRoomManager.ColorVisRoomPrisonRoom;
        }

        return _Color;
    }

	//returns true if this equals a wall
	public bool IsWall()
	{
		// Wall status depends only on the wall component reference being set.
		return BuildComponentWall != null;
	}
}
