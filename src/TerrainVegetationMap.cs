/*
 * Places trees, rocks, fallen trees and plants on terrain cells and keeps each kind as a set of
 * cell coordinates in static sets that every instance shares. ReInit and Load set the size and the
 * seed, then call CreateMaps, which reruns the placement from TRandom seeded with RandomState, so
 * Save stores only the seed and the size. The passes run in a fixed order because each later kind
 * avoids the kinds placed before it.
 */
using UnityEngine;
using System.Collections.Generic;


public class TerrainVegetationMap
{
	public int RandomState;
	public int Witdh;
	public int Height;
	/// <summary>
	/// Side length in cells of the blocks the passes walk; it is not saved, so Load uses its
	/// current value.
	/// </summary>
	public int Fac=8;


	/// <summary>
	/// These sets are static, so all instances share them, and CreateMaps adds to them without
	/// clearing them.
	/// </summary>
	public static HashSet<Vector2Int> TerrainTreePlaces=new HashSet<Vector2Int>();
	public static HashSet<Vector2Int> TerrainRockPlaces=new HashSet<Vector2Int>();
	public static HashSet<Vector2Int> TerrainPlantPlaces=new HashSet<Vector2Int>();
	public static HashSet<Vector2Int> TerrainTreeFallenPlaces=new HashSet<Vector2Int>();



	public TerrainVegetationMap()
	{
	}
	public void ReInit(TerrainMap terrainMap,int random)
	{
		Witdh=terrainMap.Width;
		Height=terrainMap.Height;

		RandomState=random;

		CreateMaps();
	}

	public void Load(SaveTerrainVegetationMap save)
	{
		RandomState=save.RandomState;
		Witdh=save.Witdh;
		Height=save.Height;
		CreateMaps();
	}
	public SaveTerrainVegetationMap Save()
	{

		   return new SaveTerrainVegetationMap{RandomState=RandomState,Witdh=Witdh,Height=Height};
		   
	}


	public void DestroyAll()
	{
		TerrainTreePlaces.Clear();
	TerrainRockPlaces.Clear();
	TerrainPlantPlaces.Clear();
	TerrainTreeFallenPlaces.Clear();
	}

	public void RemoveFromAIMapManager(TerrainBlock terrainBlock)
	{
         // The key is the block's x and z index, in the same form as the kx,kz cells the passes
         // store.
         Vector2Int vv=new Vector2Int(terrainBlock.TerrainBlockIndex.x,terrainBlock.TerrainBlockIndex.z);
		if(TerrainTreePlaces.Contains(vv))
		{
			TerrainTreePlaces.Remove(vv);
		}
		if(TerrainRockPlaces.Contains(vv))
		{
			TerrainRockPlaces.Remove(vv);
		}
		if(TerrainPlantPlaces.Contains(vv))
		{
			TerrainPlantPlaces.Remove(vv);
		}
		if(TerrainTreeFallenPlaces.Contains(vv))
		{
			TerrainTreeFallenPlaces.Remove(vv);
		}

	}
	
	void CreateMaps()
	{


			// Seeding before the passes makes the draws depend only on RandomState, and
			// RestoreState follows them.
			TRandom.InitState(RandomState);

			CreateMapTrees();
			CreateMapRocks();
			CreateMapTreesFallen();
			CreateMapPlants();

		TRandom.RestoreState();


	}

	void CreateMapPlants()
	{
		int ss=0;

     // Uses the same walk as CreateMapTrees with a per-cell chance of 0.0465, and rejects any cell
     // that already holds a tree, rock or fallen tree.
     for(int ax=0;ax<Witdh/Fac;ax++)
     {
     for(int az=0;az<Height/Fac;az++)
     {
		 for(int kx=ax*Fac;kx<ax*Fac+Fac;kx++)
		 {
				for(int kz=az*Fac;kz<az*Fac+Fac;kz++)
				{

					if(kx==0||kz==0||kx==Witdh-1||kz==Height-1)
						continue;

						if(TRandom.Random01()<=(0.05f-0.0035f))
							ss++;
					if(ss>0)
					{
                        Vector2Int vv=new Vector2Int(kx,kz);
						if(TerrainTreePlaces.Contains(vv))
							continue;
						if(TerrainRockPlaces.Contains(vv))
							continue;
						if(TerrainTreeFallenPlaces.Contains(vv))
							continue;

						TerrainPlantPlaces.Add(vv);
						ss--;
						
					}
				}
		 }
     }

     }
		

	}

void CreateMapTrees()
	{
		int ss=0;

     // Walks Witdh/Fac by Height/Fac blocks of Fac by Fac cells, so with Witdh 100 and Fac 8 only
     // x 0..95 is visited, and the border cells are skipped.
     for(int ax=0;ax<Witdh/Fac;ax++)
     {
     for(int az=0;az<Height/Fac;az++)
     {
		 for(int kx=ax*Fac;kx<ax*Fac+Fac;kx++)
		 {
				for(int kz=az*Fac;kz<az*Fac+Fac;kz++)
				{

					if(kx==0||kz==0||kx==Witdh-1||kz==Height-1)
						continue;

						// Each non-border cell takes one draw whether or not it gets a tree, so
						// the number of draws is set by the size alone; 64 cells at 0.0865 give
						// about 5.5 hits per block.
						if(TRandom.Random01()<=0.0865f)
							ss++;
					// ss counts the hits not yet placed, and a rejected hit carries forward to the
					// next cells until one accepts it.
					if(ss>0)
					{
                        Vector2Int vv=new Vector2Int(kx,kz);
                        // Rejects a cell that has a tree among its eight neighbours, so trees
                        // never touch, not even diagonally.
                        if(!CheckSourounding(TerrainTreePlaces,vv))
                            continue;
                        
					   TerrainTreePlaces.Add(vv);
						ss--;
						
					}
				}
		 }
     }

     }
		
		

	}

	void CreateMapRocks()
	{

				int ss=0;

     for(int ax=0;ax<Witdh/Fac;ax++)
     {
     for(int az=0;az<Height/Fac;az++)
     {
		 for(int kx=ax*Fac;kx<ax*Fac+Fac;kx++)
		 {
				for(int kz=az*Fac;kz<az*Fac+Fac;kz++)
				{

					if(kx==0||kz==0||kx==Witdh-1||kz==Height-1)
						continue;

						if(TRandom.Random01()<=0.01f)
							ss++;
					if(ss>0)
					{
                        Vector2Int vv=new Vector2Int(kx,kz);
                    // Rocks avoid only the tree cells themselves and have no neighbour check.
                    if(TerrainTreePlaces.Contains(vv))
                           continue;
                    
					TerrainRockPlaces.Add(vv);
						ss--;
						
					}
				}
		 }
     }

     }
	}

	void CreateMapTreesFallen()
	{

				int ss=0;

     for(int ax=0;ax<Witdh/Fac;ax++)
     {
     for(int az=0;az<Height/Fac;az++)
     {
		 for(int kx=ax*Fac;kx<ax*Fac+Fac;kx++)
		 {
				for(int kz=az*Fac;kz<az*Fac+Fac;kz++)
				{

					if(kx==0||kz==0||kx==Witdh-1||kz==Height-1)
						continue;

						if(TRandom.Random01()<=0.01f)
							ss++;
					if(ss>0)
					{
                        Vector2Int vv=new Vector2Int(kx,kz);
                    if(TerrainTreePlaces.Contains(vv))
                           continue;


					if(TerrainRockPlaces.Contains(vv))
                           continue;
                    
                    // A fallen tree needs a free cell and also no tree among its eight neighbours.
                    if(!CheckSourounding(TerrainTreePlaces,vv))
                        continue;

                    TerrainTreeFallenPlaces.Add(vv);
						ss--;
						
					}
				}
		 }
     }

     }
	}
	/// <summary>
	/// Returns true only when none of the eight cells around v is in ts; v itself is not checked.
	/// </summary>
	bool  CheckSourounding(HashSet<Vector2Int> ts,Vector2Int v)
	{
                    if(ts.Contains(new Vector2Int(v.x-1, v.y)))
                           return false;
                    if(ts.Contains(new Vector2Int(v.x+1, v.y)))
                           return false;
                    if(ts.Contains(new Vector2Int(v.x, v.y-1)))
                           return false;
                    if(ts.Contains(new Vector2Int(v.x, v.y+1)))
                           return false;

                    if(ts.Contains(new Vector2Int(v.x-1, v.y-1)))
                           return false;
                    if(ts.Contains(new Vector2Int(v.x-1,v.y+1)))
                           return false;
                    if(ts.Contains(new Vector2Int(v.x +1 ,v.y+1)))
                           return false;
                    if(ts.Contains(new Vector2Int(v.x+1,v.y-1)))
                           return false;
                return true;
    }
}
