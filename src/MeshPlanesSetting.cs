/*
 * Holds serializable bundles of Unity Mesh references for roof base, roof side, roof tile, roof
 * overhang, power cable and fence pieces, each paired with a MeshPlane instance. The Mesh fields
 * are filled from outside, and the trailing comments mark them as set in the mesh list. Each
 * class's Init then hands every mesh to TerrainMeshCreator.AddMeshToMeshPlane together with its
 * matching plane. Callers must call Init after the mesh references are assigned, because only Init
 * fills the planes. Before that, the planes exist but are only freshly constructed. The classes
 * share no state; each instance owns its own meshes and planes.
 */
using System;
using UnityEngine;

/// <summary>
/// Roof base pieces form a grid of six height levels (H0 to H5) times five suffix groups (S, SD,
/// SU, T, B), which gives 30 mesh slots and 30 matching planes. Adding a piece means adding three
/// things together: a Mesh field, a MeshPlane field and the Init call that joins them.
/// </summary>
[System.Serializable]
public class MeshPlanesInfoRoofBase
{
	// When Removing Roof, try not to set null, but set nodraw.
	[SerializeField]
	public Mesh MeshBaseH0_S; // Set in the mesh list

	/// <summary>
	/// The remaining H1 to H5 fields of the S group follow the same pattern as H0, differing only
	/// in the height index.
	/// </summary>
	[SerializeField]
	public Mesh MeshBaseH1_S;

	[SerializeField]
	public Mesh MeshBaseH2_S;

	[SerializeField]
	public Mesh MeshBaseH3_S;

	[SerializeField]
	public Mesh MeshBaseH4_S;

	[SerializeField]
	public Mesh MeshBaseH5_S;

	/// <summary>
	/// The SD group repeats the six height levels. Each of its meshes is kept apart from the S
	/// group by its own plane.
	/// </summary>
	[SerializeField]
	public Mesh MeshBaseH0_SD;

	[SerializeField]
	public Mesh MeshBaseH1_SD;

	[SerializeField]
	public Mesh MeshBaseH2_SD;

	[SerializeField]
	public Mesh MeshBaseH3_SD;

	[SerializeField]
	public Mesh MeshBaseH4_SD;

	[SerializeField]
	public Mesh MeshBaseH5_SD;

	/// <summary>
	/// The SU group, again one field per height level H0 to H5.
	/// </summary>
	[SerializeField]
	public Mesh MeshBaseH0_SU;

	[SerializeField]
	public Mesh MeshBaseH1_SU;

	[SerializeField]
	public Mesh MeshBaseH2_SU;

	[SerializeField]
	public Mesh MeshBaseH3_SU;

	[SerializeField]
	public Mesh MeshBaseH4_SU;

	[SerializeField]
	public Mesh MeshBaseH5_SU;

	/// <summary>
	/// The T group, six height levels.
	/// </summary>
	[SerializeField]
	public Mesh MeshBaseH0_T;

	[SerializeField]
	public Mesh MeshBaseH1_T;

	[SerializeField]
	public Mesh MeshBaseH2_T;

	[SerializeField]
	public Mesh MeshBaseH3_T;

	[SerializeField]
	public Mesh MeshBaseH4_T;

	[SerializeField]
	public Mesh MeshBaseH5_T;

	/// <summary>
	/// The B group closes the grid. Its last field, MeshBaseH5_B, is the 30th roof base mesh.
	/// </summary>
	[SerializeField]
	public Mesh MeshBaseH0_B;

	[SerializeField]
	public Mesh MeshBaseH1_B;

	[SerializeField]
	public Mesh MeshBaseH2_B;

	[SerializeField]
	public Mesh MeshBaseH3_B;

	[SerializeField]
	public Mesh MeshBaseH4_B;

	[SerializeField]
	public Mesh MeshBaseH5_B;

	/// <summary>
	/// The body is empty, but C# field initializers still run on construction, so all 30 planes are
	/// non-null new MeshPlane objects before Init is called.
	/// </summary>
	public MeshPlanesInfoRoofBase()
	{
	}

	// MeshPlanes generated when the base structure data is complete
	public MeshPlane MeshPlaneBaseH0_S = new MeshPlane();
	/// <summary>
	/// Each plane name is its mesh field's name with "MeshPlane" in place of "Mesh". Init relies on
	/// that correspondence, but nothing enforces it, so a renamed field must be renamed in Init
	/// too.
	/// </summary>
	public MeshPlane MeshPlaneBaseH1_S = new MeshPlane();
	public MeshPlane MeshPlaneBaseH2_S = new MeshPlane();
	public MeshPlane MeshPlaneBaseH3_S = new MeshPlane();
	public MeshPlane MeshPlaneBaseH4_S = new MeshPlane();
	public MeshPlane MeshPlaneBaseH5_S = new MeshPlane();

	/// <summary>
	/// The SD planes, one per height level, kept in the same order as the SD mesh fields.
	/// </summary>
	public MeshPlane MeshPlaneBaseH0_SD = new MeshPlane();
	public MeshPlane MeshPlaneBaseH1_SD = new MeshPlane();
	public MeshPlane MeshPlaneBaseH2_SD = new MeshPlane();
	public MeshPlane MeshPlaneBaseH3_SD = new MeshPlane();
	public MeshPlane MeshPlaneBaseH4_SD = new MeshPlane();
	public MeshPlane MeshPlaneBaseH5_SD = new MeshPlane();

	public MeshPlane MeshPlaneBaseH0_SU = new MeshPlane();
	public MeshPlane MeshPlaneBaseH1_SU = new MeshPlane();
	public MeshPlane MeshPlaneBaseH2_SU = new MeshPlane();
	public MeshPlane MeshPlaneBaseH3_SU = new MeshPlane();
	public MeshPlane MeshPlaneBaseH4_SU = new MeshPlane();
	public MeshPlane MeshPlaneBaseH5_SU = new MeshPlane();

	/// <summary>
	/// The T planes, paired with MeshBaseH0_T through MeshBaseH5_T.
	/// </summary>
	public MeshPlane MeshPlaneBaseH0_T = new MeshPlane();
	public MeshPlane MeshPlaneBaseH1_T = new MeshPlane();
	public MeshPlane MeshPlaneBaseH2_T = new MeshPlane();
	public MeshPlane MeshPlaneBaseH3_T = new MeshPlane();
	public MeshPlane MeshPlaneBaseH4_T = new MeshPlane();
	public MeshPlane MeshPlaneBaseH5_T = new MeshPlane();

	public MeshPlane MeshPlaneBaseH0_B = new MeshPlane();
	public MeshPlane MeshPlaneBaseH1_B = new MeshPlane();
	public MeshPlane MeshPlaneBaseH2_B = new MeshPlane();
	public MeshPlane MeshPlaneBaseH3_B = new MeshPlane();
	public MeshPlane MeshPlaneBaseH4_B = new MeshPlane();
	public MeshPlane MeshPlaneBaseH5_B = new MeshPlane();


	/// <summary>
	/// Fills all 30 planes, one AddMeshToMeshPlane call per mesh and plane pair. If Init runs
	/// before the serialized mesh references are present, the planes receive whatever the mesh
	/// fields hold at that moment.
	/// </summary>
	public void Init()
	{
		// The arguments are always the mesh first and the destination plane second. A call that
		// pairs the wrong suffix or height would silently put a mesh into another piece's plane.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH0_S, MeshPlaneBaseH0_S);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH1_S, MeshPlaneBaseH1_S);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH2_S, MeshPlaneBaseH2_S);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH3_S, MeshPlaneBaseH3_S);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH4_S, MeshPlaneBaseH4_S);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH5_S, MeshPlaneBaseH5_S);

		// The SD pairs are processed after all six S pairs, in the same order as the fields.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH0_SD, MeshPlaneBaseH0_SD);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH1_SD, MeshPlaneBaseH1_SD);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH2_SD, MeshPlaneBaseH2_SD);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH3_SD, MeshPlaneBaseH3_SD);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH4_SD, MeshPlaneBaseH4_SD);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH5_SD, MeshPlaneBaseH5_SD);

		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH0_SU, MeshPlaneBaseH0_SU);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH1_SU, MeshPlaneBaseH1_SU);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH2_SU, MeshPlaneBaseH2_SU);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH3_SU, MeshPlaneBaseH3_SU);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH4_SU, MeshPlaneBaseH4_SU);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH5_SU, MeshPlaneBaseH5_SU);

		// The T pairs, height 0 to 5.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH0_T, MeshPlaneBaseH0_T);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH1_T, MeshPlaneBaseH1_T);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH2_T, MeshPlaneBaseH2_T);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH3_T, MeshPlaneBaseH3_T);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH4_T, MeshPlaneBaseH4_T);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH5_T, MeshPlaneBaseH5_T);

		// The B pairs finish the 30 calls.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH0_B, MeshPlaneBaseH0_B);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH1_B, MeshPlaneBaseH1_B);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH2_B, MeshPlaneBaseH2_B);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH3_B, MeshPlaneBaseH3_B);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH4_B, MeshPlaneBaseH4_B);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseH5_B, MeshPlaneBaseH5_B);
	}
}
/// <summary>
/// Roof side pieces use a flat set of six suffixes (SB, ST, SU, SD, T, B) without height levels,
/// and each has one mesh and one plane.
/// </summary>
[System.Serializable]
public class MeshPlanesInfoRoofSide
{
	// When Removing Roof, try not to set null, but set nodraw.
	[SerializeField]
	public Mesh MeshSide_SB; // Set in the mesh list

	[SerializeField]
	public Mesh MeshSide_ST;

	[SerializeField]
	public Mesh MeshSide_SU;

	[SerializeField]
	public Mesh MeshSide_SD;

	[SerializeField]
	public Mesh MeshSide_T;

	[SerializeField]
	public Mesh MeshSide_B;

	/// <summary>
	/// The empty constructor leaves construction to the field initializers, which create the six
	/// side planes.
	/// </summary>
	public MeshPlanesInfoRoofSide()
	{
	}

	// MeshPlanes generated when the base structure data is complete
	public MeshPlane MeshPlaneSide_SB = new MeshPlane();
	/// <summary>
	/// The same naming rule applies here: "MeshPlaneSide_X" receives "MeshSide_X".
	/// </summary>
	public MeshPlane MeshPlaneSide_ST = new MeshPlane();
	public MeshPlane MeshPlaneSide_SU = new MeshPlane();
	public MeshPlane MeshPlaneSide_SD = new MeshPlane();
	public MeshPlane MeshPlaneSide_T = new MeshPlane();
	public MeshPlane MeshPlaneSide_B = new MeshPlane();

	/// <summary>
	/// Joins the six side meshes to their planes in declaration order.
	/// </summary>
	public void Init()
	{
		// SB and ST come first, then SU and SD, then T and B, which mirrors the field list above.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshSide_SB, MeshPlaneSide_SB);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshSide_ST, MeshPlaneSide_ST);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshSide_SU, MeshPlaneSide_SU);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshSide_SD, MeshPlaneSide_SD);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshSide_T, MeshPlaneSide_T);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshSide_B, MeshPlaneSide_B);
	}
}
/// <summary>
/// The simplest bundle in this file: a single tile mesh and its single plane.
/// </summary>
[System.Serializable]
public class MeshPlanesInfoRoofTile
{
	// When Removing Roof, try not to set null, but set nodraw.
	[SerializeField]
	public Mesh MeshTile_T; // Set in the mesh list

	/// <summary>
	/// Even with one field pair, the plane already exists after construction because of its
	/// initializer, and it is only filled once Init runs.
	/// </summary>
	public MeshPlanesInfoRoofTile()
	{
	}

	// MeshPlanes generated when the base structure data is complete
	public MeshPlane MeshPlaneTile_T = new MeshPlane();

	/// <summary>
	/// Passes the one tile mesh to its plane.
	/// </summary>
	public void Init()
	{
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshTile_T, MeshPlaneTile_T);
	}
}

/// <summary>
/// Roof overhang pieces are keyed by a vertical group and a compass-style position: S has eight
/// positions (F, FR, R, BR, B, BL, L, FL), SD and SU have only the four corners, and T and B have
/// only R. That makes 18 meshes and 18 planes.
/// </summary>
[System.Serializable]
public class MeshPlanesInfoRoofOver
{
	// When Removing Roof, try not to set null, but set nodraw.
	[SerializeField]
	public Mesh MeshOver_S_F; // Set in the mesh list

	[SerializeField]
	public Mesh MeshOver_S_FR;

	[SerializeField]
	public Mesh MeshOver_S_R;

	[SerializeField]
	public Mesh MeshOver_S_BR;

	[SerializeField]
	public Mesh MeshOver_S_B;

	[SerializeField]
	public Mesh MeshOver_S_BL;

	[SerializeField]
	public Mesh MeshOver_S_L;

	[SerializeField]
	public Mesh MeshOver_S_FL;

	/// <summary>
	/// SD keeps only the four corner positions, listed FL, FR, BL, BR. This is a different order
	/// from the S group.
	/// </summary>
	[SerializeField]
	public Mesh MeshOver_SD_FL;

	[SerializeField]
	public Mesh MeshOver_SD_FR;

	[SerializeField]
	public Mesh MeshOver_SD_BL;

	[SerializeField]
	public Mesh MeshOver_SD_BR;

	/// <summary>
	/// SU mirrors SD with the same four corners in the same order.
	/// </summary>
	[SerializeField]
	public Mesh MeshOver_SU_FL;

	[SerializeField]
	public Mesh MeshOver_SU_FR;

	[SerializeField]
	public Mesh MeshOver_SU_BL;

	[SerializeField]
	public Mesh MeshOver_SU_BR;

	/// <summary>
	/// T and B each have a single R entry.
	/// </summary>
	[SerializeField]
	public Mesh MeshOver_T_R;

	[SerializeField]
	public Mesh MeshOver_B_R;

	/// <summary>
	/// The empty constructor leaves the 18 overhang planes to the field initializers.
	/// </summary>
	public MeshPlanesInfoRoofOver()
	{
	}

	// MeshPlanes generated when the base structure data is complete
	public MeshPlane MeshPlaneOver_S_F = new MeshPlane();
	public MeshPlane MeshPlaneOver_S_FR = new MeshPlane();
	public MeshPlane MeshPlaneOver_S_R = new MeshPlane();
	public MeshPlane MeshPlaneOver_S_BR = new MeshPlane();
	public MeshPlane MeshPlaneOver_S_B = new MeshPlane();
	public MeshPlane MeshPlaneOver_S_BL = new MeshPlane();
	public MeshPlane MeshPlaneOver_S_L = new MeshPlane();
	public MeshPlane MeshPlaneOver_S_FL = new MeshPlane();

	/// <summary>
	/// The SD and SU plane blocks follow the FL, FR, BL, BR order of their mesh fields.
	/// </summary>
	public MeshPlane MeshPlaneOver_SD_FL = new MeshPlane();
	public MeshPlane MeshPlaneOver_SD_FR = new MeshPlane();
	public MeshPlane MeshPlaneOver_SD_BL = new MeshPlane();
	public MeshPlane MeshPlaneOver_SD_BR = new MeshPlane();

	public MeshPlane MeshPlaneOver_SU_FL = new MeshPlane();
	public MeshPlane MeshPlaneOver_SU_FR = new MeshPlane();
	public MeshPlane MeshPlaneOver_SU_BL = new MeshPlane();
	public MeshPlane MeshPlaneOver_SU_BR = new MeshPlane();

	/// <summary>
	/// The last two overhang planes, for T_R and B_R.
	/// </summary>
	public MeshPlane MeshPlaneOver_T_R = new MeshPlane();
	public MeshPlane MeshPlaneOver_B_R = new MeshPlane();

	/// <summary>
	/// Processes the 18 pairs in the same grouping as the fields: eight S, four SD, four SU, then
	/// T_R and B_R.
	/// </summary>
	public void Init()
	{
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_S_F, MeshPlaneOver_S_F);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_S_FR, MeshPlaneOver_S_FR);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_S_R, MeshPlaneOver_S_R);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_S_BR, MeshPlaneOver_S_BR);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_S_B, MeshPlaneOver_S_B);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_S_BL, MeshPlaneOver_S_BL);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_S_L, MeshPlaneOver_S_L);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_S_FL, MeshPlaneOver_S_FL);

		// Corner-only groups begin here, so there are four calls per group.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_SD_FL, MeshPlaneOver_SD_FL);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_SD_FR, MeshPlaneOver_SD_FR);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_SD_BL, MeshPlaneOver_SD_BL);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_SD_BR, MeshPlaneOver_SD_BR);

		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_SU_FL, MeshPlaneOver_SU_FL);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_SU_FR, MeshPlaneOver_SU_FR);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_SU_BL, MeshPlaneOver_SU_BL);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_SU_BR, MeshPlaneOver_SU_BR);

		// Each single-position group gets one call.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_T_R, MeshPlaneOver_T_R);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshOver_B_R, MeshPlaneOver_B_R);
	}
}
/// <summary>
/// Power cable pieces hold 26 mesh and plane pairs in four naming families: nine M entries, twelve
/// S entries that come in Open and Closed twins, four WU entries also in Open and Closed twins, and
/// one entry named Null.
/// </summary>
[System.Serializable]
public class MeshPlanesInfoPowerCable
{
	[SerializeField]
	public Mesh MeshPowerCable_M_Single; // Set in the mesh list

	[SerializeField]
	public Mesh MeshPowerCable_M_Straight;

	[SerializeField]
	public Mesh MeshPowerCable_M_Corner;

	[SerializeField]
	public Mesh MeshPowerCable_M_Tri;

	[SerializeField]
	public Mesh MeshPowerCable_M_All;

	[SerializeField]
	public Mesh MeshPowerCable_M_WallUp;

	[SerializeField]
	public Mesh MeshPowerCable_M_WallDown;

	[SerializeField]
	public Mesh MeshPowerCable_M_WallUpDown;

	[SerializeField]
	public Mesh MeshPowerCable_M_WallSlot;

	/// <summary>
	/// From here on most entries come in Open and Closed pairs that share everything but the last
	/// word of the name.
	/// </summary>
	[SerializeField]
	public Mesh MeshPowerCable_S_Straight_Open;

	[SerializeField]
	public Mesh MeshPowerCable_S_Straight_Closed;

	[SerializeField]
	public Mesh MeshPowerCable_S_Short_Open;

	[SerializeField]
	public Mesh MeshPowerCable_S_Short_Closed;

	[SerializeField]
	public Mesh MeshPowerCable_S_CornerDown_Open;

	[SerializeField]
	public Mesh MeshPowerCable_S_CornerDown_Closed;

	[SerializeField]
	public Mesh MeshPowerCable_S_CornerUp_Open;

	[SerializeField]
	public Mesh MeshPowerCable_S_CornerUp_Closed;

	[SerializeField]
	public Mesh MeshPowerCable_S_WallUp_Straight_Open;

	[SerializeField]
	public Mesh MeshPowerCable_S_WallUp_Straight_Closed;

	[SerializeField]
	public Mesh MeshPowerCable_S_WallDown_Straight_Open;

	[SerializeField]
	public Mesh MeshPowerCable_S_WallDown_Straight_Closed;

	/// <summary>
	/// The WU family has only Short variants, for WallUp and WallDown, each Open and Closed.
	/// </summary>
	[SerializeField]
	public Mesh MeshPowerCable_WU_WallUp_Short_Open;

	[SerializeField]
	public Mesh MeshPowerCable_WU_WallUp_Short_Closed;

	[SerializeField]
	public Mesh MeshPowerCable_WU_WallDown_Short_Open;

	[SerializeField]
	public Mesh MeshPowerCable_WU_WallDown_Short_Closed;

	/// <summary>
	/// This slot is a normal serialized mesh field. The shown code gives it no special handling and
	/// pairs it with its own plane like any other entry.
	/// </summary>
	[SerializeField]
	public Mesh MeshPowerCable_Null;



	/// <summary>
	/// The empty constructor leaves the 26 power cable planes to the field initializers.
	/// </summary>
	public MeshPlanesInfoPowerCable()
	{
	}

	// MeshPlanes generated when the base structure data is complete
	public MeshPlane MeshPlanePowerCable_M_Single = new MeshPlane();
	/// <summary>
	/// The plane list follows the mesh list one for one, so keep both lists and Init in the same
	/// order when inserting an entry.
	/// </summary>
	public MeshPlane MeshPlanePowerCable_M_Straight = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_M_Corner = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_M_Tri = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_M_All = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_M_WallUp = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_M_WallDown = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_M_WallUpDown = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_M_WallSlot = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_Straight_Open = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_Straight_Closed = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_Short_Open = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_Short_Closed = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_CornerDown_Open = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_CornerDown_Closed = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_CornerUp_Open = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_CornerUp_Closed = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_WallUp_Straight_Open = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_WallUp_Straight_Closed = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_WallDown_Straight_Open = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_S_WallDown_Straight_Closed = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_WU_WallUp_Short_Open = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_WU_WallUp_Short_Closed = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_WU_WallDown_Short_Open = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_WU_WallDown_Short_Closed = new MeshPlane();
	public MeshPlane MeshPlanePowerCable_Null = new MeshPlane();

	/// <summary>
	/// Makes one call for each of the 26 pairs, starting with the nine M pieces, then the S twins,
	/// the WU twins and finally Null.
	/// </summary>
	public void Init()
	{
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_Single, MeshPlanePowerCable_M_Single);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_Straight, MeshPlanePowerCable_M_Straight);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_Corner, MeshPlanePowerCable_M_Corner);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_Tri, MeshPlanePowerCable_M_Tri);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_All, MeshPlanePowerCable_M_All);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_WallUp, MeshPlanePowerCable_M_WallUp);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_WallDown, MeshPlanePowerCable_M_WallDown);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_WallUpDown, MeshPlanePowerCable_M_WallUpDown);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_M_WallSlot, MeshPlanePowerCable_M_WallSlot);
		// The S family starts here, with Open always passed before Closed.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_Straight_Open, MeshPlanePowerCable_S_Straight_Open);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_Straight_Closed, MeshPlanePowerCable_S_Straight_Closed);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_Short_Open, MeshPlanePowerCable_S_Short_Open);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_Short_Closed, MeshPlanePowerCable_S_Short_Closed);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_CornerDown_Open, MeshPlanePowerCable_S_CornerDown_Open);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_CornerDown_Closed, MeshPlanePowerCable_S_CornerDown_Closed);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_CornerUp_Open, MeshPlanePowerCable_S_CornerUp_Open);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_CornerUp_Closed, MeshPlanePowerCable_S_CornerUp_Closed);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_WallUp_Straight_Open, MeshPlanePowerCable_S_WallUp_Straight_Open);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_WallUp_Straight_Closed, MeshPlanePowerCable_S_WallUp_Straight_Closed);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_WallDown_Straight_Open, MeshPlanePowerCable_S_WallDown_Straight_Open);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_S_WallDown_Straight_Closed, MeshPlanePowerCable_S_WallDown_Straight_Closed);
		// The WU calls follow the same Open then Closed order.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_WU_WallUp_Short_Open, MeshPlanePowerCable_WU_WallUp_Short_Open);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_WU_WallUp_Short_Closed, MeshPlanePowerCable_WU_WallUp_Short_Closed);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_WU_WallDown_Short_Open, MeshPlanePowerCable_WU_WallDown_Short_Open);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_WU_WallDown_Short_Closed, MeshPlanePowerCable_WU_WallDown_Short_Closed);
		// The Null pair is filled last, through the same call as every other entry.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshPowerCable_Null, MeshPlanePowerCable_Null);
	}
}
/// <summary>
/// Fence pieces come in five pairs: normal, plank open, plank closed, top and single battlement.
/// </summary>
[System.Serializable]
public class MeshPlanesInfoFence
{
	[SerializeField]
	public Mesh MeshBaseNormal; // Set in the mesh list

	[SerializeField]
	public Mesh MeshBasePlankOpen;

	[SerializeField]
	public Mesh MeshBasePlankClosed;

	[SerializeField]
	public Mesh MeshBaseTop;

	[SerializeField]
	public Mesh MeshBaseBattlementSingle;

	/// <summary>
	/// The empty constructor leaves the five fence planes to the field initializers.
	/// </summary>
	public MeshPlanesInfoFence()
	{
	}

	// MeshPlanes generated when the base structure data is complete
	public MeshPlane MeshPlaneBaseNormal = new MeshPlane();
	/// <summary>
	/// The plank planes drop the "Base" part found in their mesh names (MeshBasePlankOpen goes to
	/// MeshPlanePlankOpen). The pairing therefore follows the explicit arguments in Init, not an
	/// exact name rule.
	/// </summary>
	public MeshPlane MeshPlanePlankOpen = new MeshPlane();
	public MeshPlane MeshPlanePlankClosed = new MeshPlane();
	public MeshPlane MeshPlaneBaseTop = new MeshPlane();
	/// <summary>
	/// The battlement plane also drops "Base": it is paired with MeshBaseBattlementSingle.
	/// </summary>
	public MeshPlane MeshPlaneBattlementSingle = new MeshPlane();

	/// <summary>
	/// Joins the five fence meshes to their planes. The order is normal, open plank, closed plank,
	/// top, then battlement.
	/// </summary>
	public void Init()
	{
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseNormal, MeshPlaneBaseNormal);
		// This is where the renamed plank planes get their meshes, so it is the call to check if
		// either name changes.
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBasePlankOpen, MeshPlanePlankOpen);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBasePlankClosed, MeshPlanePlankClosed);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseTop, MeshPlaneBaseTop);
		TerrainMeshCreator.AddMeshToMeshPlane(this.MeshBaseBattlementSingle, MeshPlaneBattlementSingle);
	}
}
