/*
 * Reads JSON definition files through CreatePath and LoadT and turns their entries into runtime
 * objects registered with the game's managers and settings. These cover effect and projectile
 * prefabs, main-menu scenarios, graphics presets, colonist names, job sections, terrain blocks,
 * material icons, floors, walls, fences and battlements. Most loaders resolve display text with
 * LanguageManager.GetEntry and load art with LoadTexture2D, LoadSprite or LoadPrefab as each entry
 * is converted. The IEnumerator loaders yield between entries so a driving coroutine can spread
 * the work over several steps, while the void loaders finish in one call.
 * LoadBuildComponentsFencesFromManager builds fence and fence-door items by crossing the materials
 * in BuildWallManager.FenceMaterialInfos with each material's colors.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.Events;

public static partial class ItemLoader
{


    /// <summary>
    /// Registers every effect group from one parsed container in a fixed order: TMaterials, impact
    /// effects, the projectile kinds, explosions, default effects, then stay and volcano-chunk
    /// projectiles. Each entry is logged and followed by yield return null, so under a Unity
    /// coroutine one entry is handled per frame. For example, 3 TMaterials and 5 impacts take 8
    /// steps before any arrow effect is loaded. An empty list is skipped with no yield at all.
    /// </summary>
    private static IEnumerator LoadEffectsContainer(JsonEffectsContainer jc)
    {
        // TMaterials are loaded by type alone; only the Type field of each JSON entry is used
        // here.
        for (int i = 0; i < jc.JsonEffectsTMaterial.Count; i++)
        {
            TMaterial.LoadTMaterial(jc.JsonEffectsTMaterial[i].Type);
            Log.Writeln("Loaded TMaterial: " + jc.JsonEffectsTMaterial[i].Type);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsImpact.Count; i++)
        {
            // Each impact effect pairs a TMaterialType with an ImpactType and adds flags for
            // blocking arrows and sticking, plus audio info converted by JsonPSI.Convert.
            ImpactManager.LoadEffectImpact(new ImpactEffect
            {
                Prefab = LoadPrefab(jc.JsonEffectsImpact[i].Prefab),
                TMaterialType = jc.JsonEffectsImpact[i].TMaterialType,
                ImpactType = jc.JsonEffectsImpact[i].ImpactType,
                IsBlockArrow = jc.JsonEffectsImpact[i].IsBlockArrows,
                IsStick = jc.JsonEffectsImpact[i].IsStick,
                PSIAudioInfo = JsonPSI.Convert(jc.JsonEffectsImpact[i].PSIAudioInfo)
            });
            Log.Writeln("Loaded ImpactEffect: " + jc.JsonEffectsImpact[i].TMaterialType + " | " + jc.JsonEffectsImpact[i].ImpactType);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesArrow.Count; i++)
        {
            // Arrow effects need three prefabs (in flight, stuck, blocked), each loaded from a
            // path in the JSON entry, and are identified by Key.
            ProjectileManager.LoadEffectProjectileArrow(new EffectProjectileArrow
            {
                Key = jc.JsonEffectsProjectilesArrow[i].Key,
                PrefabProjectile = LoadPrefab(jc.JsonEffectsProjectilesArrow[i].PrefabProjectile),
                PrefabStick = LoadPrefab(jc.JsonEffectsProjectilesArrow[i].PrefabStick),
                PrefabBlocked = LoadPrefab(jc.JsonEffectsProjectilesArrow[i].PrefabBlocked),
            });
            Log.Writeln("Loaded Projectile Arrow: " + jc.JsonEffectsProjectilesArrow[i].Key);
            yield return null;
        }

        // Bullet, shell, rocket, artillery, flame, fire, tree-burning, stay and volcano-chunk
        // effects share one shape, a Key plus a single loaded prefab, each sent to its own
        // ProjectileManager loader.
        for (int i = 0; i < jc.JsonEffectsProjectilesBullet.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileBullet(new EffectProjectileBullet
            {
                Key = jc.JsonEffectsProjectilesBullet[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesBullet[i].Prefab),
            });
            Log.Writeln("Loaded Projectile Bullet: " + jc.JsonEffectsProjectilesBullet[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesShell.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileShell(new EffectProjectileShell
            {
                Key = jc.JsonEffectsProjectilesShell[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesShell[i].Prefab),
            });
            Log.Writeln("Loaded ProoadJsonAINests()jectile Bullet: " + jc.JsonEffectsProjectilesShell[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesRocket.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileRocket(new EffectProjectileRocket
            {
                Key = jc.JsonEffectsProjectilesRocket[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesRocket[i].Prefab),
            });
            Log.Writeln("Loaded Projectile Rocket: " + jc.JsonEffectsProjectilesRocket[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesArtilleryProjectile.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileArtilleryProjectile(new EffectProjectileArtilleryProjectile
            {
                Key = jc.JsonEffectsProjectilesArtilleryProjectile[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesArtilleryProjectile[i].Prefab),
            });
            Log.Writeln("Loaded Projectile Artillers: " + jc.JsonEffectsProjectilesArtilleryProjectile[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesFlame.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileFlame(new EffectProjectileFlame
            {
                Key = jc.JsonEffectsProjectilesFlame[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesFlame[i].Prefab),
            });
            Log.Writeln("Loaded Projectile Flame: " + jc.JsonEffectsProjectilesFlame[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesFire.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileFire(new EffectProjectileFire
            {
                Key = jc.JsonEffectsProjectilesFire[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesFire[i].Prefab),
            });
            Log.Writeln("Loaded Projectile Fire: " + jc.JsonEffectsProjectilesFire[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesTreeBurning.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileTreeBurning(new EffectProjectileTreeBurning
            {
                Key = jc.JsonEffectsProjectilesTreeBurning[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesTreeBurning[i].Prefab),
            });
            Log.Writeln("Loaded Projectile Fire: " + jc.JsonEffectsProjectilesTreeBurning[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsExplosion.Count; i++)
        {
            // Explosions are identified by ID rather than Key and also carry converted audio info.
            ProjectileManager.LoadEffectExplosion(new EffectExplosion
            {
                ID = jc.JsonEffectsExplosion[i].ID,
                Prefab = LoadPrefab(jc.JsonEffectsExplosion[i].Prefab),
                PSIAudioInfo = JsonPSI.Convert(jc.JsonEffectsExplosion[i].PSIAudioInfo)
            });
            Log.Writeln("Loaded Explosion - ID: " + jc.JsonEffectsExplosion[i].ID);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsDefault.Count; i++)
        {
            // Default effects carry both an ID and a Key, plus a prefab and converted audio info.
            ProjectileManager.LoadEffectDefault(new EffectDefault
            {
                ID = jc.JsonEffectsDefault[i].ID,
                Key = jc.JsonEffectsDefault[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsDefault[i].Prefab),
                PSIAudioInfo = JsonPSI.Convert(jc.JsonEffectsDefault[i].PSIAudioInfo)
            });
            Log.Writeln("Loaded Default - : " + jc.JsonEffectsDefault[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesStay.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileStay(new EffectProjectileStay
            {
                Key = jc.JsonEffectsProjectilesStay[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesStay[i].Prefab),
            });
            Log.Writeln("Loaded Projectile Stay: " + jc.JsonEffectsProjectilesStay[i].Key);
            yield return null;
        }
        for (int i = 0; i < jc.JsonEffectsProjectilesVolcanoChunk.Count; i++)
        {
            ProjectileManager.LoadEffectProjectileVolcanoChunk(new EffectProjectileVolcanoChunk
            {
                Key = jc.JsonEffectsProjectilesVolcanoChunk[i].Key,
                Prefab = LoadPrefab(jc.JsonEffectsProjectilesVolcanoChunk[i].Prefab),
            });
            Log.Writeln("Loaded Projectile Stay: " + jc.JsonEffectsProjectilesVolcanoChunk[i].Key);
            yield return null;
        }
    }


    /// <summary>
    /// Fills the new-game scenario panel and the graphics preset lists from the main-menu JSON file
    /// in one synchronous pass. Scenario entries store the localized Title and Description
    /// alongside the raw keys in TitleKey and DescriptionKey, so the text can be looked up again
    /// from the key. Every entry is appended to the existing lists; nothing here clears them first.
    /// </summary>
    private static void LoadMainMenu()
    {
        string destination = CreatePath(LOC_MAINMENU);
        JsonMainMenuContrainer jc = LoadT<JsonMainMenuContrainer>(destination);


        // Colonist scenarios take the counts of colonists and pets and the skill cap straight from
        // the JSON entry.
        foreach (JsonMainMenuContrainer.JsonMainMenuScenarioColonists item in jc.MainMenuScenarioColonists)
        {
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameScenarioPanelScript.UIItemScenarioColonists.Add(new UINewGameScenarioPanelScript.UIItemScenarioColonist()
            {
                Title = LanguageManager.GetEntry(item.Title),
                Description = LanguageManager.GetEntry(item.Description),
                Colonists = item.ColonistCount,
                Pets = item.PetsCount,
                MaxSkillLevel = item.MaxSkillLevels,
                TitleKey = item.Title,
                DescriptionKey = item.Description
            });
        }

        foreach (JsonMainMenuContrainer.JsonMainMenuScenarioItems item in jc.MainMenuScenarioItems)
        {
            // ItemUnits starts as an empty list and is filled below through
            // SaveItemUnitResource.ConvertTo, so a scenario with no saved units still gets a
            // non-null, empty list.
            UINewGameScenarioPanelScript.UIItemScenarioItem newUIItemScenarioItem = new UINewGameScenarioPanelScript.UIItemScenarioItem()
            {
                Title = LanguageManager.GetEntry(item.Title),
                Description = LanguageManager.GetEntry(item.Description),
                MaxStartItemsValue = item.MaxStartItemsValue,
                ItemUnits = new List<ItemUnitResource>(),
                TitleKey = item.Title,
                DescriptionKey = item.Description
            };
            foreach (SaveItemUnitResource i in item.ItemUnits)
            {
                newUIItemScenarioItem.ItemUnits.Add(SaveItemUnitResource.ConvertTo(i));
            }
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameScenarioPanelScript.UIItemScenarioItems.Add(newUIItemScenarioItem);
        }

        foreach (JsonMainMenuContrainer.JsonMainMenuScenarioTechnologies item in jc.MainMenuScenarioTechnologies)
        {
            // ScienceFields is a fresh list filled value by value from Technologies, so the
            // scenario holds its own list rather than the JSON object's.
            UINewGameScenarioPanelScript.UIItemScenarioTechnology newUIItemScenarioTechnology = new UINewGameScenarioPanelScript.UIItemScenarioTechnology()
            {
                Title = LanguageManager.GetEntry(item.Title),
                Description = LanguageManager.GetEntry(item.Description),
                ScienceFields = new List<int>(),
                TitleKey = item.Title,
                DescriptionKey = item.Description
            };
            foreach (int i in item.Technologies)
            {
                newUIItemScenarioTechnology.ScienceFields.Add(i);
            }
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameScenarioPanelScript.UIItemScenarioTechnologies.Add(newUIItemScenarioTechnology);
        }

        // Only the English world-name list is used, and it replaces TerrainMapManager.WorldNames
        // instead of being appended.
        TerrainMapManager.WorldNames = jc.JsonMainMenuWorldNames.WorldNamesEN;


        // Each graphics quality preset is copied field by field into a Settings container; Title
        // is kept as given, with no language lookup.
        foreach (JsonMainMenuContrainer.JsonGraphicsQualityContainer item in jc.JsonGraphicsQualityContainers)
        {
            Settings.GraphicsQualityContainer newQualityContainer = new Settings.GraphicsQualityContainer
            {
                Title = item.Title,
                MXAA = item.MXAA,
                FXAA = item.FXAA,
                SHADOWS_ON = item.SHADOWS_ON,
                SHADOWS_RES = item.SHADOWS_RES,
                SHADOWS_CAS = item.SHADOWS_CAS,
                SHADOW_DISTANCE = item.SHADOW_DISTANCE,
                VSYNC = item.VSYNC,
                TONEMAPPING = item.TONEMAPPING,
                COLOREXPOSURE = item.COLOREXPOSURE,
                COLORGRADING = item.COLORGRADING,
                DEPTHOFFIELD = item.DEPTHOFFIELD,
                DEPTHOFFIELD_VALUE = item.DEPTHOFFIELD_VALUE,
                CLOUDS = item.CLOUDS,
                GRASS_VIEW_RANGE = item.GRASS_VIEW_RANGE,
                PLANT_VIEW_RANGE = item.PLANT_VIEW_RANGE,
            };
            Settings.GraphicsQualityContainers.Add(newQualityContainer);
        }

        // The exposure presets here and the color-grading presets below are copied the same way
        // into GraphicsColorGradiendContainer and differ only in the Settings list that receives
        // them.
        foreach (JsonMainMenuContrainer.JsonGraphicsColorGradiendContainer item in jc.JsonGraphicsColorGradiendContainersExposure)
        {
            Settings.GraphicsColorGradiendContainer newColorGradiendContainer = new Settings.GraphicsColorGradiendContainer()
            {
                Title = item.Title,
                PostExposure = item.PostExposure,
                Temperature = item.Temperature,
                HueShift = item.HueShift,
                Tint = item.Tint,
                Contrast = item.Contrast,
                Saturation = item.Saturation,

                ChannelRX = item.ChannelRX,
                ChannelRY = item.ChannelRY,
                ChannelRZ = item.ChannelRZ,
                ChannelGX = item.ChannelGX,
                ChannelGY = item.ChannelGY,
                ChannelGZ = item.ChannelGZ,
                ChannelBX = item.ChannelBX,
                ChannelBY = item.ChannelBY,
                ChannelBZ = item.ChannelBZ,
            };
            Settings.GraphicsColorGradiendContainersExposure.Add(newColorGradiendContainer);
        }
        foreach (JsonMainMenuContrainer.JsonGraphicsColorGradiendContainer item in jc.JsonGraphicsColorGradiendContainers)
        {
            Settings.GraphicsColorGradiendContainer newColorGradiendContainer = new Settings.GraphicsColorGradiendContainer()
            {
                Title = item.Title,
                PostExposure = item.PostExposure,
                Temperature = item.Temperature,
                HueShift = item.HueShift,
                Tint = item.Tint,
                Contrast = item.Contrast,
                Saturation = item.Saturation,

                ChannelRX = item.ChannelRX,
                ChannelRY = item.ChannelRY,
                ChannelRZ = item.ChannelRZ,
                ChannelGX = item.ChannelGX,
                ChannelGY = item.ChannelGY,
                ChannelGZ = item.ChannelGZ,
                ChannelBX = item.ChannelBX,
                ChannelBY = item.ChannelBY,
                ChannelBZ = item.ChannelBZ,
            };
            Settings.GraphicsColorGradiendContainers.Add(newColorGradiendContainer);
        }

        // Tone-mapping presets copy the black and white input and output levels, the white clip
        // and the white level unchanged.
        foreach (JsonMainMenuContrainer.JsonGraphicsToneMappingContainer item in jc.JsonGraphicsToneMappingContainers)
        {
            Settings.GraphicsToneMappingContainer newToneMappingContainer = new Settings.GraphicsToneMappingContainer
            {
                Title = item.Title,
                BlackIn = item.BlackIn,
                WhiteIn = item.WhiteIn,
                BlackOut = item.BlackOut,
                WhiteOut = item.WhiteOut,
                WhiteClip = item.WhiteClip,

                WhiteLevel = item.WhiteLevel

            };
            Settings.GraphicsToneMappingContainers.Add(newToneMappingContainer);
        }

    }



    /// <summary>
    /// Replaces NpcCreator's lists of male and female first names, last names and male and female
    /// pet names with the lists read from JSON. Each special-name entry is then added to
    /// NAMES_SPECIAL under its KeyThis. The plain lists are reassigned, but NAMES_SPECIAL is only
    /// added to, so any entries it already holds stay.
    /// </summary>
    private static void LoadColonistNames()
    {
        string destination = CreatePath(LOC_COLONIST_NAMES);
        JsonColonistNamesContrainer jc = LoadT<JsonColonistNamesContrainer>(destination);

        NpcCreator.FIRST_NAMES_MALE = jc.FirstNamesMale;
        NpcCreator.FIRST_NAMES_FEMALE = jc.FirstNamesFemale;
        NpcCreator.LAST_NAMES = jc.LastNames;
        NpcCreator.NAMES_PET_MALE = jc.FirstNamesPetMale;
        NpcCreator.NAMES_PET_FEMALE = jc.FirstNamesPetFemale;

        foreach (JsonCreateNameInfoSpecial item in jc.FirstNamesSpecial)
        {
            NpcCreator.NAMES_SPECIAL.Add(item.KeyThis, item.Names);
        }
    }

    /// <summary>
    /// Builds job sections and the doctor and prison-guard sub-sections from JSON.
    /// NpcJobManager.FinishLoading is called once, after everything has been handed over. Section
    /// types are turned from string keys into values by GetNpcJobSectionByKey, and every section
    /// and sub-section gets an on sprite and an off sprite.
    /// </summary>
    private static void LoadJobSections()
    {
        string destination = CreatePath(LOC_NPCJOB_SECTIONS);
        JsonColonistJobsectionsContrainer jc = LoadT<JsonColonistJobsectionsContrainer>(destination);

        foreach (JsonColonistJobsectionsContrainer.JsonColonistJobsection item in jc.JsonColonistJobsections)
        {
            NpcJobManager.LoadNpcJobSectionInfo(new NpcJobManager.NpcJobSectionInfo
            {
                Title = LanguageManager.GetEntry(item.Title),
                Description = LanguageManager.GetEntry(item.Description),
                Type = NpcJobManager.GetNpcJobSectionByKey(item.Type),
                Priority = item.Priority,


                SpriteOn = LoadSprite(item.SpriteIconOn, false),
                SpriteOff = LoadSprite(item.SpriteIconOff, false),
            });
        }
        // Doctor sub-sections resolve their SubType with the doctor key lookup and are registered
        // through LoadNpcJobSubSectionDoctor.
        foreach (JsonColonistJobsectionsContrainer.JsonColonistJobSubSection item in jc.JsonColonistJobSubSectionsDoctor)
        {
            NpcJobManager.LoadNpcJobSubSectionDoctor(new NpcJobManager.NpcJobSubSection
            {
                Title = LanguageManager.GetEntry(item.Title),
                Description = LanguageManager.GetEntry(item.Description),
                SubType = NpcJobManager.GetNpcJobSubSectionDoctorTypeOfKey(item.Type),
                Priority = item.Priority,
                SpriteOn = LoadSprite(item.SpriteIconOn, false),
                SpriteOff = LoadSprite(item.SpriteIconOff, false),
            });
        }
        foreach (JsonColonistJobsectionsContrainer.JsonColonistJobSubSection item in jc.JsonColonistJobSubSectionsPrisonGuard)
        {
            // Prison-guard sub-types are resolved with the doctor key lookup, which parses any
            // sub-section name (prison-guard ones too); an unknown key falls back to DOCTOR_MEDICATE.
            NpcJobManager.LoadNpcJobSubSectionPrisonGuard(new NpcJobManager.NpcJobSubSection
            {
                Title = LanguageManager.GetEntry(item.Title),
                Description = LanguageManager.GetEntry(item.Description),
                SubType = NpcJobManager.GetNpcJobSubSectionDoctorTypeOfKey(item.Type),
                Priority = item.Priority,
                SpriteOn = LoadSprite(item.SpriteIconOn, false),
                SpriteOff = LoadSprite(item.SpriteIconOff, false),
            });
        }



        // Runs after all three loops, so it sees the complete set of sections and sub-sections.
        NpcJobManager.FinishLoading();

    }



    /// <summary>
    /// Each terrain block type gets localized text, its texture, growth and grass flags, mining,
    /// skill and spawn data and a probability. The single BurnValue is wrapped in a new
    /// PSIFireBurnInfo before the block goes to TerrainBlockManager.
    /// </summary>
    private static void LoadTerrainBlocks()
    {
        string destination = CreatePath(LOC_TERRAINBLOCKS);
        JsonTerrainBlockContrainer jc = LoadT<JsonTerrainBlockContrainer>(destination);

        foreach (JsonTerrainBlock item in jc.JsonTerrainBlocks)
        {
            TerrainBlockTypeInfo terrainBlockTypeInfo = new TerrainBlockTypeInfo
            {
                Title = LanguageManager.GetEntry(item.Title),
                Description = LanguageManager.GetEntry(item.Description),


                Texture = LoadTexture2D(item.Texture, false),

                IsGrowBlock = item.IsGrowBlock,
                IsGrassBlock = item.IsGrassBlock,
                MineValue = item.MineValue,
                Probability = item.Probability,

                SkillValue = item.SkillValue,
                SpawnItemID = item.SpawnItemID,
                SpawnItemCount = item.SpawnItemCount,

                PSIFireBurnInfo = new PSIFireBurnInfo()
                {
                    BurnValue = item.BurnValue
                },
            };
            TerrainBlockManager.AddTerrainBlockTypeInfo(terrainBlockTypeInfo);
        }

    }

    /// <summary>
    /// Hands power cable setup to BuildPowerManager.LoadItem and yields once, so it can sit in the
    /// same coroutine sequence as the other IEnumerator loaders.
    /// </summary>
    private static IEnumerator LoadPowerCable()
    {
        MainManager.BuildingManager.BuildPowerManager.LoadItem();
        yield return null;
    }


    /// <summary>
    /// Registers material icons first, yielding after each one. It then converts the two
    /// replacement-material lists with Convert and adds them to separate registries through
    /// AddReplaceMaterialInfo0 and AddReplaceMaterialInfo1. The replacement loops do not yield, so
    /// both lists finish in a single step once the icon loop ends.
    /// </summary>
    private static IEnumerator LoadMaterialIcons()
    {
        string destination = CreatePath(LOC_MATERIAL_ICONS);
        JsonMaterialIconContrainer jc = LoadT<JsonMaterialIconContrainer>(destination);


        foreach (JsonMaterialIconContrainer.JsonMaterialIcon item in jc.JsonMaterialIcons)
        {
            // The icon Key is stored as given, while the display name goes through a language
            // lookup.
            BuildWallManager.AddMaterialIconInfo(new BuildWallManager.MaterialIconInfo
            {
                Key = item.Key,
                NameMaterial = LanguageManager.GetEntry(item.Name),
                SpriteMaterial = LoadSprite(item.SpriteMaterial, false)
            });

            yield return null;
        }


        foreach (JsonMaterialReplace item in jc.JsonMaterialReplaces0)
        {
            BuildWallManager.ReplaceMaterialInfo newReplaceMaterialInfo = Convert(item);
            BuildWallManager.AddReplaceMaterialInfo0(newReplaceMaterialInfo);

        }
        foreach (JsonMaterialReplace item in jc.JsonMaterialReplaces1)
        {
            BuildWallManager.ReplaceMaterialInfo newReplaceMaterialInfo = Convert(item);
            BuildWallManager.AddReplaceMaterialInfo1(newReplaceMaterialInfo);
        }

    }

    /// <summary>
    /// Copies a JSON replacement material into a ReplaceMaterialInfo. The name, ID, icon key and
    /// the floor, wall and roof material IDs are kept as given. Only the color set is converted,
    /// through JsonMaterialColorInfoTotal.Convert.
    /// </summary>
    public static BuildWallManager.ReplaceMaterialInfo Convert(JsonMaterialReplace j)
    {
        BuildWallManager.ReplaceMaterialInfo newReplaceMaterialInfo = new BuildWallManager.ReplaceMaterialInfo
        {
            Name = j.Name,
            ID = j.ID,
            MaterialIconKey = j.MaterialIconKey,
            MaterialColorInfoTotal = JsonMaterialColorInfoTotal.Convert(j.MaterialColorInfoTotal),

            MaterialIDFloor = j.MaterialIDFloor,
            MaterialIDWall = j.MaterialIDWall,
            MaterialIDRoof = j.MaterialIDRoof
        };
        return newReplaceMaterialInfo;
    }



    /// <summary>
    /// Builds each floor material and yields after each one. A floor gets its texture, icon, burned
    /// texture and IsUsePredefinedTexBurned flag, item info from JsonPSI.Convert, a construction
    /// material resolved by key through BuildComponent.GetConstructionMaterialOfKey, and its color
    /// set. Name comes from the JSON with no language lookup.
    /// </summary>
    private static IEnumerator LoadFloors()
    {
        string destination = CreatePath(LOC_FLOORS);
        JsonFloorInfoContrainer jc = LoadT<JsonFloorInfoContrainer>(destination);

        foreach (JsonFloorInfoContrainer.JsonFloorMaterialInfo0 item in jc.JsonFloorMaterialInfos0)
        {
            BuildWallManager.FloorMaterialInfo matInfo = new BuildWallManager.FloorMaterialInfo
            {
                IsLockedByDemo = item.IsLockedByDemo,
                Name = item.Name,
                ID = item.ID,
                TMaterialType = item.TMaterialType,

                TextureFloor = LoadTexture2D(item.TextureFloor, false),
                SpriteeIconFloor = LoadSprite(item.SpriteeIconFloor, false),

                MaterialIconKey = item.MaterialIconKey,

                TextureFloorBurned = LoadTexture2D(item.TextureFloorBurned, false),
                IsUsePredefinedTexBurned = item.IsUsePredefinedTexBurned,

                MatItemInfo = JsonPSI.Convert(item.JsonPSIMatInfos),

                ConstructionMaterial = BuildComponent.GetConstructionMaterialOfKey(item.ConstructionMaterial),
                MaterialColorInfoTotal = JsonMaterialColorInfoTotal.Convert(item.MaterialColorInfoTotal),


            };
            BuildWallManager.AddFloorMaterial(matInfo);

            yield return null;
        }

    }


    /// <summary>
    /// Loads two wall groups from one JSON file, yielding after each entry. Full wall materials get
    /// normal and burned textures plus icons for walls, half walls and door, window and component
    /// frames. Wall parts get only wall and half-wall textures. Name is taken from the JSON Title
    /// field with no language lookup.
    /// </summary>
    private static IEnumerator LoadWalls()
    {
        string destination = CreatePath(LOC_WALLS);
        JsonWallInfoContrainer jc = LoadT<JsonWallInfoContrainer>(destination);


        //walls
        foreach (JsonWallInfoContrainer.JsonWallMaterialInfo0 item in jc.JsonWallMaterialInfos0)
        {
            // Five JsonPSI conversions give the item info for the two wall variants and for the
            // window, component and door frames; ConstructionMaterial is resolved from its key.
            BuildWallManager.AddWallMaterialInfo0(new BuildWallManager.WallMaterialInfo0
            {
                IsLockedByDemo = item.IsLockedByDemo,

                Name = item.Title,
                ID = item.ID,
                TMaterialType = item.TMaterialType,
                MaterialColorInfoTotal = JsonMaterialColorInfoTotal.Convert(item.MaterialColorInfoTotal),
                TextureWall = LoadTexture2D(item.TextureWall, false),
                TextureWallHalf = LoadTexture2D(item.TextureWallHalf, false),
                TextureDoorFrame = LoadTexture2D(item.TextureDoorFrame, false),
                TextureWindowFrame = LoadTexture2D(item.TextureWindowFrame, false),
                TextureComponentFrame = LoadTexture2D(item.TextureComponentFrame, false),

                TextureWallBurned = LoadTexture2D(item.TextureWallBurned, false),
                TextureWallHalfBurned = LoadTexture2D(item.TextureWallHalfBurned, false),
                TextureDoorFrameBurned = LoadTexture2D(item.TextureDoorFrameBurned, false),

                TextureWindowFrameBurned = LoadTexture2D(item.TextureWindowFrameBurned, false),
                TextureComponentFrameBurned = LoadTexture2D(item.TextureComponentFrameBurned, false),

                IsUsePredefinedTexBurned = item.IsUsePredefinedTexBurned,

                SpriteIconWall = LoadSprite(item.SpriteIconWall, false),
                SpriteIconDoorFrame = LoadSprite(item.SpriteIconDoorFrame, false),
                SpriteIconWindowFrame = LoadSprite(item.SpriteIconWindowFrame, false),
                SpriteIconComponentFrame = LoadSprite(item.SpriteIconComponentFrame, false),

                MaterialIconKey = item.MaterialIconKey,

                MatItemInfoWall00 = JsonPSI.Convert(item.JsonPSIMatInfosW),
                MatItemInfoWall01 = JsonPSI.Convert(item.JsonPSIMatInfosW2),

                MatItemInfoWall00WF = JsonPSI.Convert(item.JsonPSIMatInfosWF),
                MatItemInfoWall00CF = JsonPSI.Convert(item.JsonPSIMatInfosCF),
                MatItemInfoWall00DF = JsonPSI.Convert(item.JsonPSIMatInfosDF),

                ConstructionMaterial = BuildComponent.GetConstructionMaterialOfKey(item.ConstructionMaterial)

            });

            yield return null;
        }

        //wallparts
        foreach (JsonWallInfoContrainer.JsonWallMaterialInfo1 item in jc.JsonWallMaterialInfos1)
        {
            // Wall parts carry a single item info, MatItemInfoWall01, and no construction
            // material.
            BuildWallManager.AddWallMaterialInfo1(new BuildWallManager.WallMaterialInfo1
            {
                IsLockedByDemo = item.IsLockedByDemo,

                Name = item.Title,
                ID = item.ID,
                TMaterialType = item.TMaterialType,

                MaterialColorInfoTotal = JsonMaterialColorInfoTotal.Convert(item.MaterialColorInfoTotal),

                TextureWall = LoadTexture2D(item.TextureWall, false),
                TextureWallHalf = LoadTexture2D(item.TextureWallHalf, false),

                TextureWallBurned = LoadTexture2D(item.TextureWallBurned, false),
                TextureWallHalfBurned = LoadTexture2D(item.TextureWallHalfBurned, false),

                IsUsePredefinedTexBurned = item.IsUsePredefinedTexBurned,

                SpriteIconWall = LoadSprite(item.SpriteIconWall, false),

                MaterialIconKey = item.MaterialIconKey,

                MatItemInfoWall01 = JsonPSI.Convert(item.JsonPSIMatInfosWall),

            });

            yield return null;
        }
    }




    /// <summary>
    /// Adds every fence material converted by the container's Convert, yielding after each one.
    /// LoadFencesFromItemLoader is called once after the loop, when all fence materials have been
    /// added.
    /// </summary>
    private static IEnumerator LoadFences()
    {
        string destination = CreatePath(LOC_FENCES_MATS);
        JsonFenceMaterialInfoContainer jc = LoadT<JsonFenceMaterialInfoContainer>(destination);

        foreach (JsonFenceMaterialInfoContainer.JsonFenceMaterialInfo item in jc.JsonFenceMaterialInfos)
        {
            BuildWallManager.AddFenceMaterialInfo(JsonFenceMaterialInfoContainer.Convert(item));
            yield return null;
        }
        BuildWallManager.LoadFencesFromItemLoader();

    }
    /// <summary>
    /// Follows the same pattern as LoadFences: each converted battlement material is added with a
    /// yield, then LoadBattlementsFromItemLoader is called once after the last.
    /// </summary>
    private static IEnumerator LoadBattlements()
    {
        string destination = CreatePath(LOC_BATTLEMENTS_MATS);
        JsonBattlementMaterialInfoContainer jc = LoadT<JsonBattlementMaterialInfoContainer>(destination);

        foreach (JsonBattlementMaterialInfoContainer.JsonBattlementMaterialInfo item in jc.JsonBattlementMaterialInfos)
        {
            BuildWallManager.AddBattlementMaterialInfo(JsonBattlementMaterialInfoContainer.Convert(item));
            yield return null;
        }
        BuildWallManager.LoadBattlementsFromItemLoader();
    }


    /// <summary>
    /// Creates fence and fence-door items for every pair of fence material and color in
    /// BuildWallManager.FenceMaterialInfos. The JSON templates used are those whose item ID equals
    /// the material's ItemIDFence or ItemIDFenceDoor. Each new item gets its own tinted material
    /// copies, is indexed by (material ID, color ID) and is added to ItemDataBase. With 2 materials
    /// of 3 colors each, and one matching fence template and one door template per material, 12
    /// items are built, numbered 34400 through 34411. If FenceMaterialInfos is empty, nothing is
    /// created.
    /// </summary>
    public static void LoadBuildComponentsFencesFromManager()
    {
        string destination = CreatePath(LOC_BUILD_FENCES);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(destination);


        // One counter is shared by fences and doors and rises once per item created, so IDs follow
        // the enumeration order of materials, then colors, then templates.
        int indexID = 0;

        foreach (KeyValuePair<int, BuildWallManager.FenceMaterialInfo> FenceMaterialInfo in BuildWallManager.FenceMaterialInfos)
        {
            foreach (KeyValuePair<int, BuildWallManager.MaterialColorInfo> MaterialColorInfo in FenceMaterialInfo.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                // Every template is tested against both IDs with two separate ifs, so a template
                // whose ID matched both ItemIDFence and ItemIDFenceDoor would produce a fence and
                // a door.
                foreach (JsonItems.JsonItemBuildComponentFence item in jc.JsonItemsBuildComponentFences)
                {
                    if (item.JsonPSIItem.ID == FenceMaterialInfo.Value.ItemIDFence)
                    {
                        ItemBuildComponentFence itemBuildComponentFence = new ItemBuildComponentFence();
                        // These three loaders fill the general item, build-component and fence
                        // parts from the template. They run before the assignments below, so those
                        // assignments override whatever the loaders set.
                        LoadJsonItem(itemBuildComponentFence, item);
                        LoadJsonItemBuildComponent(itemBuildComponentFence, item);
                        LoadJsonItemBuildComponentFences(itemBuildComponentFence, item);

                        // The JSON ID only selects the template; the created item gets a new
                        // number. With the post-increment, the first item gets 34400 and indexID
                        // becomes 1, then the next item gets 34401.
                        itemBuildComponentFence.PSIItem.ID = 34400 + indexID++;
                        // Marks the item as using exactly one material, namely the current fence
                        // material in the current color.
                        itemBuildComponentFence.PSIBuildMaterial.MaterialID0 = FenceMaterialInfo.Value.ID;
                        itemBuildComponentFence.PSIBuildMaterial.ColorID0 = MaterialColorInfo.Value.ID;
                        itemBuildComponentFence.PSIBuildMaterial.UsedMaterials = 1;
                        itemBuildComponentFence.PSIBuildMaterial.SpriteIconMat0 = itemBuildComponentFence.PSIItem.ItemSprite;


                        // new Material(source) makes a copy of the prefab's normal material, so
                        // setting _Color tints only this material-and-color variant and leaves the
                        // prefab's MaterialN untouched. The burned material is copied and tinted
                        // the same way.
                        Material newMat = new Material(itemBuildComponentFence.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFence>().MaterialN);
                        newMat.SetColor("_Color", MaterialColorInfo.Value.ColorShader);
                        Material newMatBurned = new Material(itemBuildComponentFence.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFence>().MaterialBurned);
                        newMatBurned.SetColor("_Color", MaterialColorInfo.Value.ColorShader);


                        // The normal and burned copies are stored per item object, and the item is
                        // also indexed by its (material ID, color ID) pair for lookup.
                        BuildWallManager.FenceMaterialsFence.Add(itemBuildComponentFence, newMat);
                        BuildWallManager.FenceMaterialsFenceBurned.Add(itemBuildComponentFence, newMatBurned);

                        BuildWallManager.ItemBuildComponentsFence.Add(new Vector2Int(FenceMaterialInfo.Value.ID, MaterialColorInfo.Value.ID), itemBuildComponentFence);

                        ItemDataBase.LoadItemInDataBase(itemBuildComponentFence);
                    }
                    // Door variants repeat the fence steps but read their materials from
                    // BuildComponentFenceDoor and go into the door collections.
                    if (item.JsonPSIItem.ID == FenceMaterialInfo.Value.ItemIDFenceDoor)
                    {
                        ItemBuildComponentFence itemBuildComponentFenceDoor = new ItemBuildComponentFence();
                        LoadJsonItem(itemBuildComponentFenceDoor, item);
                        LoadJsonItemBuildComponent(itemBuildComponentFenceDoor, item);
                        LoadJsonItemBuildComponentFences(itemBuildComponentFenceDoor, item);

                        // Draws from the same counter as fences, so fence and door IDs interleave
                        // in creation order.
                        itemBuildComponentFenceDoor.PSIItem.ID = 34400 + indexID++;
                        itemBuildComponentFenceDoor.PSIBuildMaterial.MaterialID0 = FenceMaterialInfo.Value.ID;
                        itemBuildComponentFenceDoor.PSIBuildMaterial.ColorID0 = MaterialColorInfo.Value.ID;
                        itemBuildComponentFenceDoor.PSIBuildMaterial.UsedMaterials = 1;
                        itemBuildComponentFenceDoor.PSIBuildMaterial.SpriteIconMat0 = itemBuildComponentFenceDoor.PSIItem.ItemSprite;

                        Material newMat = new Material(itemBuildComponentFenceDoor.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFenceDoor>().MaterialN);
                        newMat.SetColor("_Color", MaterialColorInfo.Value.ColorShader);
                        Material newMatBurned = new Material(itemBuildComponentFenceDoor.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFenceDoor>().MaterialBurned);
                        newMatBurned.SetColor("_Color", MaterialColorInfo.Value.ColorShader);


                        BuildWallManager.FenceMaterialsFenceDoor.Add(itemBuildComponentFenceDoor, newMat);
                        BuildWallManager.FenceMaterialsFenceDoorBurned.Add(itemBuildComponentFenceDoor, newMatBurned);

                        BuildWallManager.ItemBuildComponentsFenceDoor.Add(new Vector2Int(FenceMaterialInfo.Value.ID, MaterialColorInfo.Value.ID), itemBuildComponentFenceDoor);

                        // Registers the door in ItemDataBase just as the fence above.
                        ItemDataBase.LoadItemInDataBase(itemBuildComponentFenceDoor);
                    }
                }
            }
        }
    }
}
