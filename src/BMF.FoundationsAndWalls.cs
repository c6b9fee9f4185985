/*
 * Works out which faces of foundation and wall pieces are drawn, and which corner variant each
 * wall side plane uses, from the build components in the surrounding terrain blocks. Neighbours
 * come from MainManager.TerrainBlockInfoDataBase, looked up by component type, and every result is
 * written through ref into the piece's FoundationConnectorInfo or WallConnectorInfo.
 * RecaluclateWallMesh is the wall entry point: it gathers wall, window and door neighbours, passes
 * them through RotateByRotationType with the wall's rotation, and picks a visibility check by
 * WALL_TYPE. It then sets the side-plane indices, the corner-material mismatches and the
 * connection flags, in that order. The corner check reads the corner materials that
 * SetUpBuildModeInfoWallSingle copies in from the wall item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class BMF
{
	/**
	 * 
	 * 
	 * 
	 *  RECACULATE VISIBILITY MESH
	 * 
	 * 
	 * 
	 */

	public static void RecaluclateBuildFoundationInfoSingle(ref BuildConstructionInfoSingle buildConstructionInfoSingle, bool isPre)
	{
		// Acts only on pre-placement foundations; when isPre is false the struct is returned
		// unchanged. Two connectors are filled: the outer one is judged by pre-foundation
		// components next to it, and the T connector by the neighbouring terrain blocks
		// themselves.
		if (isPre)
		{
			// A null result means that neighbouring block holds no BuildComponentPreFoundation, so
			// the face toward it is drawn; faces between two adjacent pre-foundations are hidden.
			var neighborPreF = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentPreFoundation>(buildConstructionInfoSingle.TerrainBlock.TerrainBlockFrontBlock());
			var neighborPreR = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentPreFoundation>(buildConstructionInfoSingle.TerrainBlock.TerrainBlockRightBlock());
			var neighborPreB = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentPreFoundation>(buildConstructionInfoSingle.TerrainBlock.TerrainBlockBackBlock());
			var neighborPreL = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentPreFoundation>(buildConstructionInfoSingle.TerrainBlock.TerrainBlockLeftBlock());
			CheckFoundationVisibility(ref buildConstructionInfoSingle.FoundationConnectorInfo, neighborPreF == null, neighborPreR == null, neighborPreB == null, neighborPreL == null);
			// These are the blocks themselves, not components, so the T connector ignores what is
			// built on them.
			var neighborF = buildConstructionInfoSingle.TerrainBlock.TerrainBlockFrontBlock();
			var neighborR = buildConstructionInfoSingle.TerrainBlock.TerrainBlockRightBlock();
			var neighborB = buildConstructionInfoSingle.TerrainBlock.TerrainBlockBackBlock();
			var neighborL = buildConstructionInfoSingle.TerrainBlock.TerrainBlockLeftBlock();
			buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleTop = true;
			// The T connector never draws its bottom, while the outer connector always does.
			buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleBottom = false;
			// A side shows only when the neighbouring block exists and is inactive; a missing
			// block (null) hides the side just as an active block does.
			buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleFront = neighborF != null && neighborF.IsActive == false;
			buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleRight = neighborR != null && neighborR.IsActive == false;
			buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleBack = neighborB != null && neighborB.IsActive == false;
			buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleLeft = neighborL != null && neighborL.IsActive == false;
		}
	}

	/// <summary>
	/// Each is* argument is true when that side should be drawn, which callers pass as "no matching
	/// neighbour there". Top and bottom are forced on whatever the arguments are.
	/// </summary>
	public static void CheckFoundationVisibility(ref FoundationConnectorInfo foundationConnectorInfo, bool isF, bool isR, bool isB, bool isL)
	{
		foundationConnectorInfo.IsVisibleTop = true;
		foundationConnectorInfo.IsVisibleBottom = true;
		foundationConnectorInfo.IsVisibleFront = isF;
		foundationConnectorInfo.IsVisibleRight = isR;
		foundationConnectorInfo.IsVisibleBack = isB;
		foundationConnectorInfo.IsVisibleLeft = isL;
	}

	/// <summary>
	/// Same pattern as CheckFoundationVisibility, but the four side flags go to the IsVisible field
	/// of each WallSidePlaneInfo rather than to flat fields.
	/// </summary>
	private static void CheckWallVisibility(ref WallConnectorInfo foundationConnectorInfo, bool isF, bool isR, bool isB, bool isL)
	{
		foundationConnectorInfo.IsVisibleTop = true;
		foundationConnectorInfo.IsVisibleBottom = true;
		foundationConnectorInfo.WallSidePlaneInfoFront.IsVisible = isF;
		foundationConnectorInfo.WallSidePlaneInfoRight.IsVisible = isR;
		foundationConnectorInfo.WallSidePlaneInfoBack.IsVisible = isB;
		foundationConnectorInfo.WallSidePlaneInfoLeft.IsVisible = isL;
	}

	/// <summary>
	/// Copies placement and per-side appearance from a placed component into the wall info struct.
	/// ItemBuildComponent must be an ItemBuildComponentWall; for any other type the as cast yields
	/// null and the first property read throws NullReferenceException.
	/// </summary>
	public static void SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle buildWallInfoSingle, BuildComponentBase buildComponent){
		buildWallInfoSingle.TerrainBlock = buildComponent.TerrainBlock;
		buildWallInfoSingle.RotationType = buildComponent.RotationType;
		buildWallInfoSingle.OffSet = buildComponent.ItemBuildComponent.PSIBuildGeneral.OffSet;
		// Texture indices map one to one, side to side.
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.TextureWallIndex = (buildComponent.ItemBuildComponent as ItemBuildComponentWall).PropertyStructItemBuildComponentWall.WallIndexFront;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.TextureWallIndex = (buildComponent.ItemBuildComponent as ItemBuildComponentWall).PropertyStructItemBuildComponentWall.WallIndexRight;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.TextureWallIndex = (buildComponent.ItemBuildComponent as ItemBuildComponentWall).PropertyStructItemBuildComponentWall.WallIndexBack;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.TextureWallIndex = (buildComponent.ItemBuildComponent as ItemBuildComponentWall).PropertyStructItemBuildComponentWall.WallIndexLeft;
		// Each side keeps the corner it shares with the next side in the order front, right, back,
		// left: front keeps front-right, right keeps right-back, back keeps back-left, left keeps
		// left-front. CheckCornerValid depends on this pairing.
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.CornerMat = (buildComponent.ItemBuildComponent as ItemBuildComponentWall).PropertyStructItemBuildComponentWall.CornerMatFrontRight;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.CornerMat = (buildComponent.ItemBuildComponent as ItemBuildComponentWall).PropertyStructItemBuildComponentWall.CornerMatRightBack;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.CornerMat = (buildComponent.ItemBuildComponent as ItemBuildComponentWall).PropertyStructItemBuildComponentWall.CornerMatBackLeft;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.CornerMat = (buildComponent.ItemBuildComponent as ItemBuildComponentWall).PropertyStructItemBuildComponentWall.CornerMatLeftFront;
	}

	/// <summary>
	/// Turns a rotation into a side and returns that side's stored corner material: DEG_0 gives
	/// front (front-right corner), DEG_90 right, DEG_180 back, DEG_270 left. The struct is taken by
	/// value, so only a copy is read.
	/// </summary>
	private static int GetBuildModeInfoWallSingleCornerMat(BuildWallInfoSingle buildWallInfoSingle, BuildComponentBase.ROATATION_TYPE RotationType)
	{
		// Any rotation value outside the four handled cases falls through and returns this 0.
		int result = 0;
		if(RotationType==BuildComponentBase.ROATATION_TYPE.DEG_0)
		{
			result = buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.CornerMat;
		}else if(RotationType==BuildComponentBase.ROATATION_TYPE.DEG_90)
		{
			result = buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.CornerMat;
		}
		else if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
		{
			result = buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.CornerMat;
		}
		else if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
		{
			result = buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.CornerMat;
		}
		return result;
	}

	/// <summary>
	/// Side visibility for a plain wall. The first four component arguments are same-type wall
	/// neighbours in front, right, back, left order; the last four are window-frame neighbours in
	/// the same order. When called from RecaluclateWallMesh, both groups have already been through
	/// RotateByRotationType. Every face starts visible and neighbours can only change the four
	/// sides.
	/// </summary>
	public static void CheckWallVisibility(ref BuildWallInfoSingle buildWallInfoSingle, BuildComponentBase bCWZP,BuildComponentBase bCWXP,BuildComponentBase bCWZM,BuildComponentBase bCWXM,BuildComponentBase bCWFZP,BuildComponentBase bCWFXP,BuildComponentBase bCWFZM,BuildComponentBase bCWFXM)
	{
		buildWallInfoSingle.WallConnectorInfo.IsVisibleTop = true;
		buildWallInfoSingle.WallConnectorInfo.IsVisibleBottom = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible = true;


		// A wall neighbour on a side always hides that side's plane.
		if (bCWZP != null)
		{
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.IsVisible = false;
		}
		// Checked after the wall neighbour, so a window frame on the same side overrides that
		// result. The relative rotation is this wall's rotation turned by the inverse of the
		// frame's rotation. The front plane stays visible only when the result is DEG_0 or
		// DEG_180; any other value hides it.
		if (bCWFZP != null)
		{
			var rotationTypeFinal = BuildingManager.GetRotatedRotationType(buildWallInfoSingle.RotationType, BuildingManager.InvertRotationTpye(bCWFZP.RotationType));
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.IsVisible = (rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_0 || rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_180);
		}
		// Right and left use the opposite test from front and back: a window frame leaves them
		// visible only at a relative DEG_90 or DEG_270.
		if (bCWXP != null)
		{
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible = false;
		}
		if (bCWFXP != null)
		{
			var rotationTypeFinal = BuildingManager.GetRotatedRotationType(buildWallInfoSingle.RotationType, BuildingManager.InvertRotationTpye(bCWFXP.RotationType));
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible = (rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_90 || rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_270);
		}
		// Back follows the same rule as front: a wall hides it, and a window frame decides by the
		// 0/180 test.
		if (bCWZM != null)
		{
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.IsVisible = false;
		}
		if (bCWFZM != null)
		{
			var rotationTypeFinal = BuildingManager.GetRotatedRotationType(buildWallInfoSingle.RotationType, BuildingManager.InvertRotationTpye(bCWFZM.RotationType));
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.IsVisible = (rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_0 || rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_180);
		}
		// Left follows the same rule as right: a wall hides it, and a window frame decides by the
		// 90/270 test.
		if (bCWXM != null)
		{
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible = false;
		}
		if (bCWFXM != null)
		{
			var rotationTypeFinal = BuildingManager.GetRotatedRotationType(buildWallInfoSingle.RotationType, BuildingManager.InvertRotationTpye(bCWFXM.RotationType));
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible = (rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_90 || rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_270);
		}
	}

	/// <summary>
	/// Window variant: only right and left neighbours are considered, so the front and back planes,
	/// top and bottom always stay visible. As in the wall check, a window frame on a side overrides
	/// a wall on that side.
	/// </summary>
	public static void CheckWindowVisibility(ref BuildWallInfoSingle buildWallInfoSingle, BuildComponentBase bCWXP, BuildComponentBase bCWXM, BuildComponentBase bCWFXP, BuildComponentBase bCWFXM)
	{
		buildWallInfoSingle.WallConnectorInfo.IsVisibleTop = true;
		buildWallInfoSingle.WallConnectorInfo.IsVisibleBottom = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible = true;
		if (bCWXP != null)
		{
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible = false;
		}
		if (bCWFXP != null)
		{
			var rotationTypeFinal = BuildingManager.GetRotatedRotationType(buildWallInfoSingle.RotationType, BuildingManager.InvertRotationTpye(bCWFXP.RotationType));
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible = (rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_90 || rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_270);
		}
		if (bCWXM != null)
		{
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible = false;
		}
		if (bCWFXM != null)
		{
			var rotationTypeFinal = BuildingManager.GetRotatedRotationType(buildWallInfoSingle.RotationType, BuildingManager.InvertRotationTpye(bCWFXM.RotationType));
			buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible = (rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_90 || rotationTypeFinal == BuildComponentBase.ROATATION_TYPE.DEG_270);
		}
	}


	/// <summary>
	/// Door-frame variant: a side is hidden when either its wall argument or its door-frame
	/// argument is non-null, with no rotation test. RecaluclateWallMesh passes window-type
	/// neighbours as the second group.
	/// </summary>
	public static void CheckDoorFrameVisibility(ref BuildWallInfoSingle buildWallInfoSingle, BuildComponentBase bCWZP, BuildComponentBase bCWXP, BuildComponentBase bCWZM, BuildComponentBase bCWXM, BuildComponentBase bCDFZP, BuildComponentBase bCDFXP, BuildComponentBase bCDFZM, BuildComponentBase bCDFXM)
	{
		buildWallInfoSingle.WallConnectorInfo.IsVisibleTop = true;
		buildWallInfoSingle.WallConnectorInfo.IsVisibleBottom = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.IsVisible = true;
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible = true;
		// These four lines replace the true values just set, so each side's final state depends
		// only on its two arguments.
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.IsVisible = (bCWZP == null && bCDFZP == null);
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible = (bCWXP == null && bCDFXP == null);
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.IsVisible = (bCWZM == null && bCDFZM == null);
		buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible = (bCWXM == null && bCDFXM == null);
	}

	/// <summary>
	/// Marks a side as globally connected whenever the neighbour info there is not the Null
	/// sentinel. RecaluclateWallMesh supplies infos taken before rotation.
	/// </summary>
	private static void CheckGlobalConnectedWall(ref BuildWallInfoSingle buildWallInfoSingle, BuildWallInfoSingle bF, BuildWallInfoSingle bR, BuildWallInfoSingle bB, BuildWallInfoSingle bL)
	{
		buildWallInfoSingle.WallConnectorInfo.isGlobalConnectedF = bF.IsNull == false;
		buildWallInfoSingle.WallConnectorInfo.isGlobalConnectedR = bR.IsNull == false;
		buildWallInfoSingle.WallConnectorInfo.isGlobalConnectedB = bB.IsNull == false;
		buildWallInfoSingle.WallConnectorInfo.isGlobalConnectedL = bL.IsNull == false;
	}

	/// <summary>
	/// Extracts a BuildWallInfoSingle from a neighbour component. Matching uses exact GetType
	/// equality, so a subclass of the four listed types is not matched. Null input, an unmatched
	/// subclass and any other type all return BuildWallInfoSingle.Null().
	/// </summary>
	public static BuildWallInfoSingle TryGetBuildWallInfoSingleForConnectors(BuildComponentBase b)
	{
		if (b == null)
		{
			return BuildWallInfoSingle.Null();
		}
		if (b.GetType() == typeof(BuildComponentWall))
		{
			return (b as BuildComponentWall).BuildWallInfoSingle;
		}
		if (b.GetType() == typeof(BuildComponentWindowFrame))
		{
			return (b as BuildComponentWindowFrame).BuildWallInfoSingle;
		}
		if (b.GetType() == typeof(BuildComponentPreWall))
		{
			return (b as BuildComponentPreWall).BuildWallInfoSingle;
		}
		if (b.GetType() == typeof(BuildComponentPreWindowFrame))
		{
			return (b as BuildComponentPreWindowFrame).BuildWallInfoSingle;
		}
		return BuildWallInfoSingle.Null();
	}

	/// <summary>
	/// Recomputes everything the wall mesh needs. The type parameters decide which component
	/// classes count as wall, window and door neighbours. All output goes into
	/// buildWallInfoSingle.WallConnectorInfo.
	/// </summary>
	public static void RecaluclateWallMesh<T_WALL,T_WIN,T_DOOR>(ref BuildWallInfoSingle buildWallInfoSingle, WALL_TYPE wallType) where T_WALL : BuildComponentBase where T_WIN : BuildComponentBase where T_DOOR : BuildComponentBase
	{
		// Eight T_WALL lookups: the four orthogonal blocks and the four diagonal blocks at the
		// wall's own height.
		BuildComponentBase neighborF = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WALL>(buildWallInfoSingle.TerrainBlock.TerrainBlockFrontBlock());
		BuildComponentBase neighborR = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WALL>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightBlock());
		BuildComponentBase neighborB = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WALL>(buildWallInfoSingle.TerrainBlock.TerrainBlockBackBlock());
		BuildComponentBase neighborL = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WALL>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftBlock());
		BuildComponentBase neighborFr = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WALL>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightFrontBlock());
		BuildComponentBase neighborBr = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WALL>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightBackBlock());
		BuildComponentBase neighborBl = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WALL>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftBackBlock());
		BuildComponentBase neighborFl = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WALL>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftFrontBlock());
		// Door lookups go one block up (TerrainBlockTopBlock) from each of the same eight blocks.
		BuildComponentBase neighborDoorF = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_DOOR>(buildWallInfoSingle.TerrainBlock.TerrainBlockFrontBlock().TerrainBlockTopBlock());
		BuildComponentBase neighborDoorR = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_DOOR>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightBlock().TerrainBlockTopBlock());
		BuildComponentBase neighborDoorB = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_DOOR>(buildWallInfoSingle.TerrainBlock.TerrainBlockBackBlock().TerrainBlockTopBlock());
		BuildComponentBase neighborDoorL = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_DOOR>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftBlock().TerrainBlockTopBlock());
		BuildComponentBase neighborDoorFr = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_DOOR>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightFrontBlock().TerrainBlockTopBlock());
		BuildComponentBase neighborDoorBr = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_DOOR>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightBackBlock().TerrainBlockTopBlock());
		BuildComponentBase neighborDoorBl = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_DOOR>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftBackBlock().TerrainBlockTopBlock());
		BuildComponentBase neighborDoorFl = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_DOOR>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftFrontBlock().TerrainBlockTopBlock());

		// Window lookups use the same eight blocks at the wall's height.
		BuildComponentBase neighborWinF = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WIN>(buildWallInfoSingle.TerrainBlock.TerrainBlockFrontBlock());
		BuildComponentBase neighborWinR = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WIN>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightBlock());
		BuildComponentBase neighborWinB = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WIN>(buildWallInfoSingle.TerrainBlock.TerrainBlockBackBlock());
		BuildComponentBase neighborWinL = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WIN>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftBlock());
		BuildComponentBase neighborWinFr = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WIN>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightFrontBlock());
		BuildComponentBase neighborWinBr = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WIN>(buildWallInfoSingle.TerrainBlock.TerrainBlockRightBackBlock());
		BuildComponentBase neighborWinBl = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WIN>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftBackBlock());
		BuildComponentBase neighborWinFl = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T_WIN>(buildWallInfoSingle.TerrainBlock.TerrainBlockLeftFrontBlock());
		//-------------------------------------------------------
		var connectorF = TryGetBuildWallInfoSingleForConnectors(neighborF == null ? neighborWinF : neighborF);
		// These connector infos are taken before the RotateByRotationType calls, which get the
		// neighbour variables by ref and can reassign them; so the connectors keep the lookup
		// direction. A wall on a block wins over a window on it.
		var connectorR = TryGetBuildWallInfoSingleForConnectors(neighborR == null ? neighborWinR : neighborR);
		var connectorB = TryGetBuildWallInfoSingleForConnectors(neighborB == null ? neighborWinB : neighborB);
		var connectorL = TryGetBuildWallInfoSingleForConnectors(neighborL == null ? neighborWinL : neighborL);
		// The same rotation is applied to all three groups, so wall, door and window variables
		// with the same suffix still describe the same block afterward.
		RotateByRotationType(buildWallInfoSingle.RotationType, ref neighborF, ref neighborFr, ref neighborR, ref neighborBr, ref neighborB, ref neighborBl, ref neighborL, ref neighborFl);
		RotateByRotationType(buildWallInfoSingle.RotationType, ref neighborDoorF, ref neighborDoorFr, ref neighborDoorR, ref neighborDoorBr, ref neighborDoorB, ref neighborDoorBl, ref neighborDoorL, ref neighborDoorFl);
		RotateByRotationType(buildWallInfoSingle.RotationType, ref neighborWinF, ref neighborWinFr, ref neighborWinR, ref neighborWinBr, ref neighborWinB, ref neighborWinBl, ref neighborWinL, ref neighborWinFl);
		// WALL checks all four sides, WIN only right and left, and DOOR is handled further down.
		// Any other WALL_TYPE leaves the visibility flags as they were.
		if (wallType == WALL_TYPE.WALL)
		{
			CheckWallVisibility(ref buildWallInfoSingle, neighborF, neighborR, neighborB, neighborL, neighborWinF, neighborWinR, neighborWinB, neighborWinL);
		}else if(wallType == WALL_TYPE.WIN)
		{
			CheckWindowVisibility(ref buildWallInfoSingle, neighborR, neighborL, neighborWinR, neighborWinL);
		}



		// Merged neighbour per direction, preferring a wall over a window. These feed the
		// side-plane and corner checks.
		var front = neighborF == null ? neighborWinF : neighborF;
		var right = neighborR == null ? neighborWinR : neighborR;
		var back = neighborB == null ? neighborWinB : neighborB;
		var left = neighborL == null ? neighborWinL : neighborL;
		var ffr = neighborFr == null ? neighborWinFr : neighborFr;
		var fbr = neighborBr == null ? neighborWinBr : neighborBr;
		var fbl = neighborBl == null ? neighborWinBl : neighborBl;
		var ffl = neighborFl == null ? neighborWinFl : neighborFl;

		// The door check gets the separate wall and window variables, not the merged ones.
		if (wallType == WALL_TYPE.DOOR)
		{
			CheckDoorFrameVisibility(ref buildWallInfoSingle, neighborF, neighborR, neighborB, neighborL, neighborWinF, neighborWinR, neighborWinB, neighborWinL);
		}


		
		// Each side-plane call gets the neighbour on that side, the two sides adjacent to it, the
		// two diagonals between them, the door neighbours above those same blocks, and refs to
		// that plane's Index0 and Index1.
		CheckWallSidePlane(front, right, left, ffr, ffl, neighborDoorF, neighborDoorR, neighborDoorL, neighborDoorFr, neighborDoorFl, ref buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index0, ref buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index1);
		CheckWallSidePlane(back, left, right, fbl, fbr, neighborDoorB, neighborDoorL, neighborDoorR, neighborDoorBl, neighborDoorBr, ref buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index0, ref buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index1);
		CheckWallSidePlane(right, back, front, fbr, ffr, neighborDoorR, neighborDoorB, neighborDoorF, neighborDoorBr, neighborDoorFr, ref buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index0, ref buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index1);
		CheckWallSidePlane(left, front, back, ffl, fbl, neighborDoorL, neighborDoorF, neighborDoorB, neighborDoorFl, neighborDoorBl, ref buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index0, ref buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index1);
		// Runs after the side-plane calls and only ever writes 1. A corner mismatch therefore sits
		// on top of whatever CheckWallSidePlane left; placed before those calls, it could be
		// overwritten if they write the indices.
		CheckCornerValid(ref buildWallInfoSingle, front, right, back, left);
		// Uses the unrotated connectors gathered before RotateByRotationType.
		CheckGlobalConnectedWall(ref buildWallInfoSingle, connectorF, connectorR, connectorB, connectorL);
	}

	/// <summary>
	/// For each neighbour that is present, compares this wall's material on the two corners it
	/// shares with that neighbour against the neighbour's material at the matching corner. A
	/// difference sets a plane index to 1. Each corner maps to a fixed pair of indices: front-right
	/// to Front.Index0 and Right.Index1, front-left to Front.Index1 and Left.Index0, back-left to
	/// Back.Index0 and Left.Index1, back-right to Back.Index1 and Right.Index0.
	/// </summary>
	private static void CheckCornerValid(ref BuildWallInfoSingle buildWallInfoSingle, BuildComponentBase front, BuildComponentBase right, BuildComponentBase back, BuildComponentBase left)
	{
		var rotationType = buildWallInfoSingle.RotationType;
		// Own materials are read with fixed rotations, so they stay in this wall's side order
		// regardless of its RotationType.
		var myFinalCornerMatFront = GetBuildModeInfoWallSingleCornerMat(buildWallInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_0);
		var myFinalCornerMatRight = GetBuildModeInfoWallSingleCornerMat(buildWallInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_90);
		var myFinalCornerMatBack = GetBuildModeInfoWallSingleCornerMat(buildWallInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_180);
		var myFinalCornerMatLeft = GetBuildModeInfoWallSingleCornerMat(buildWallInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_270);
		// Front neighbour: this wall's left-front corner is compared with the neighbour's DEG_180
		// entry (back-left), and its front-right corner with the neighbour's DEG_90 entry
		// (right-back).
		if (front != null)
		{
			// This uses TryGetBuildWallInfoSingle, not the ForConnectors variant used for the
			// connection flags.
			var otherBuildModeInfoWallSingle = TryGetBuildWallInfoSingle(front);
			// The side is found by removing the neighbour's rotation from the DEG_180 offset and
			// then applying this wall's rotation. Example: with both walls at DEG_0, and if a
			// DEG_0 rotation changes nothing, this reads the neighbour's back entry, its
			// CornerMatBackLeft.
			var otherFinalCornerMatFront = GetBuildModeInfoWallSingleCornerMat(otherBuildModeInfoWallSingle, BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_180, BuildingManager.InvertRotationTpye(otherBuildModeInfoWallSingle.RotationType))));
			var otherFinalCornerMatLeft = GetBuildModeInfoWallSingleCornerMat(otherBuildModeInfoWallSingle,BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, BuildingManager.InvertRotationTpye(otherBuildModeInfoWallSingle.RotationType))));
			if (myFinalCornerMatLeft != otherFinalCornerMatFront)
			{
				// Mismatch at the front-left corner.
				buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index0 = 1;
			}
			if (myFinalCornerMatFront != otherFinalCornerMatLeft)
			{
				// Mismatch at the front-right corner.
				buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index1 = 1;
			}
		}
		// Right neighbour: front-right is compared with the neighbour's DEG_270 entry
		// (left-front), and right-back with its DEG_180 entry (back-left).
		if (right != null)
		{
			var otherBuildModeInfoWallSingle = TryGetBuildWallInfoSingle(right);
			var otherFinalCornerMatFront = GetBuildModeInfoWallSingleCornerMat(otherBuildModeInfoWallSingle, BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, BuildingManager.InvertRotationTpye(otherBuildModeInfoWallSingle.RotationType))));
			var otherFinalCornerMatRight = GetBuildModeInfoWallSingleCornerMat(otherBuildModeInfoWallSingle,BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_180, BuildingManager.InvertRotationTpye(otherBuildModeInfoWallSingle.RotationType))));
			if (myFinalCornerMatFront != otherFinalCornerMatFront)
			{
				// Front-right corner, the other half of the pair set from the front neighbour.
				buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index0 = 1;
			}

			if (myFinalCornerMatRight != otherFinalCornerMatRight)
			{
				// Back-right corner.
				buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index1 = 1;
			}
		}

		// Back neighbour: back-left is compared with the neighbour's DEG_270 entry (left-front),
		// and right-back with its DEG_0 entry (front-right).
		if (back != null)
		{
			var otherBuildModeInfoWallSingle = TryGetBuildWallInfoSingle(back);
			var otherFinalCornerMatBack = GetBuildModeInfoWallSingleCornerMat(otherBuildModeInfoWallSingle, BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, BuildingManager.InvertRotationTpye(otherBuildModeInfoWallSingle.RotationType))));
			var otherFinalCornerMatLeft = GetBuildModeInfoWallSingleCornerMat(otherBuildModeInfoWallSingle,BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, BuildingManager.InvertRotationTpye(otherBuildModeInfoWallSingle.RotationType))));
			if (myFinalCornerMatBack != otherFinalCornerMatLeft)
			{
				// Back-left corner.
				buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index1 = 1;
			}

			if (myFinalCornerMatRight != otherFinalCornerMatBack)
			{
				// Back-right corner, paired with Back.Index1 from the right neighbour.
				buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index0 = 1;
			}
		}
		// Left neighbour: left-front is compared with the neighbour's DEG_0 entry (front-right),
		// and back-left with its DEG_90 entry (right-back).
		if (left != null)
		{
			var otherBuildModeInfoWallSingle = TryGetBuildWallInfoSingle(left);
			var otherFinalCornerMatFront = GetBuildModeInfoWallSingleCornerMat(otherBuildModeInfoWallSingle, BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, BuildingManager.InvertRotationTpye(otherBuildModeInfoWallSingle.RotationType))));
			var otherFinalCornerMatRight = GetBuildModeInfoWallSingleCornerMat(otherBuildModeInfoWallSingle,BuildingManager.GetRotatedRotationType(rotationType, BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, BuildingManager.InvertRotationTpye(otherBuildModeInfoWallSingle.RotationType))));
			if (myFinalCornerMatLeft != otherFinalCornerMatFront)
			{
				// Front-left corner, paired with Left.Index0 from the front neighbour.
				buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index1 = 1;
			}
			if (myFinalCornerMatBack != otherFinalCornerMatRight)
			{
				// Back-left corner, paired with Left.Index1 from the back neighbour.
				buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index0 = 1;
			}
		}
	}

}
