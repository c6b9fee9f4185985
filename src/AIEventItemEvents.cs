/*
 * Defines the data for one AI event. This covers display text and sprite, answer options, and one
 * settings block for each concern: spawn requirements, trigger and scheduling, colonists,
 * lightning strikes, group creation, consumption, mood, difficulty, end-of-event content and
 * environment hooks. Each block is a serializable nested class created together with the event, so
 * none of them starts out null. The trigger block is what the schedule controller reads to choose
 * and weight events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ItemAIEvent
{
    public int ID;

    public string Title;

    public string Description;

    public string Description2;

    public string Hint;

    public Sprite Sprite;

    public float MinTime;

    public bool IsStopTimeOnStartSP;

    public bool IsNotOpeningOnClick;

    public AIEventManager.COLORTYPE ColorType;

    public ItemAIEventAnswerOptionSection ItemAIEventAnswerOptionSection = new ItemAIEventAnswerOptionSection();

    public ItemAIEvent.AIEventSpawnRequirementInfoX AIEventSpawnRequirementInfo = new ItemAIEvent.AIEventSpawnRequirementInfoX();

    public ItemAIEvent.AIEventTriggerInfoX AIEventTriggerInfo = new ItemAIEvent.AIEventTriggerInfoX();

    public ItemAIEvent.AIEventColonistInfoX AIEventColonistInfo = new ItemAIEvent.AIEventColonistInfoX();

    public ItemAIEvent.AIEventLightningStrikeInfoX AIEventLightningStrikeInfo = new ItemAIEvent.AIEventLightningStrikeInfoX();

    public ItemAIEvent.AIEventCreateGroupInfoX AIEventCreateGroupInfo = new ItemAIEvent.AIEventCreateGroupInfoX();

    public ItemAIEvent.AIEventConsumeInfoX AIEventConsumeInfo = new ItemAIEvent.AIEventConsumeInfoX();

    public ItemAIEvent.AIEventMoodInfoX AIEventMoodInfo = new ItemAIEvent.AIEventMoodInfoX();

    public ItemAIEvent.AIEventDifficultyInfoX AIEventDifficultyInfo = new ItemAIEvent.AIEventDifficultyInfoX();

    public ItemAIEvent.AIEventEndEventInfoX AIEventEndEventInfo = new ItemAIEvent.AIEventEndEventInfoX();

    public ItemAIEvent.AIEventEnvironmentEventInfoX AIEventEnvironmentEventInfo = new ItemAIEvent.AIEventEnvironmentEventInfoX();

    [Serializable]
    public class AIEventSpawnRequirementInfoX
    {
        public int MinNpcCount;
    }

    [Serializable]
    public class AIEventTriggerInfoX
    {
        /// <summary>
        /// Defaults to "all"; the schedule controller passes this key to
        /// AIPlayerManager.IsAITechKeyValid to decide whether a player can receive the event.
        /// </summary>
        public string AITechKey = "all";

        /// <summary>
        /// Decides which schedule pool the event joins; only WANDERER, ENEMY_ATTACK and TRADER are
        /// pooled.
        /// </summary>
        public AIETAIPlayerController.EVENT_TYPE EventType;

        /// <summary>
        /// Base weight. The schedule controller leaves out events where this is 0 and resets a
        /// chosen entry back to this value.
        /// </summary>
        public float Probability;

        /// <summary>
        /// Added to an entry's live weight every time it is a candidate in a draw but is not
        /// picked.
        /// </summary>
        public float ProbabilityMultiplier;

        public bool IsTriggerDirectAttack;

        public bool IsNotUpdatingSchedule;

        /// <summary>
        /// Only has an effect when Settings.IS_DEMOMODE is on; then the event is kept out of the
        /// schedule.
        /// </summary>
        public bool IsLockedByDemo;
    }

    [Serializable]
    public class AIEventColonistInfoX
    {
        public bool IsSetColonistsWeaponsArmed;
    }

    [Serializable]
    public partial class AIEventLightningStrikeInfoX
    {
        public int MaxBuildComponnts;

        public float FuelExplodeProbability;

        public float CreatureLightingStrikeDamage;

        public float CreatureLightingBurningDamage;

        public Vector2 BuildComponentDamageValue;
        public Vector2 BuildComponentLoadValue;
        public Vector2 BuildComponentOverPoweredValue;

        /// <summary>
        /// Defaults are set here, so an instance created without serialized data starts with these
        /// values.
        /// </summary>
        public AIEventLightningStrikeInfoX()
        {
            this.BuildComponentDamageValue = new Vector2(80f, 80f);
            this.BuildComponentLoadValue = new Vector2(350f, 350f);
            // Unlike the other two vectors, this default has two different components, 6 and 10.
            this.BuildComponentOverPoweredValue = new Vector2(6f, 10f);
            this.MaxBuildComponnts = 12;
            this.FuelExplodeProbability = 1f;
            this.CreatureLightingStrikeDamage = 100f;
            this.CreatureLightingBurningDamage = 135f;
        }
    }

    [Serializable]
    public class AIEventCreateGroupInfoX
    {
        public string GroupKey;
    }

    [Serializable]
    public class AIEventConsumeInfoX
    {
        public int RelatedSE;

        public float TreshHold;
    }

    [Serializable]
    public class AIEventMoodInfoX
    {
        public List<int> MoodIDsSuccessPlayer = new List<int>();
    }

    [Serializable]
    public class AIEventDifficultyInfoX
    {
        public bool IsBlockedByPeaceTime;
    }

    [Serializable]
    public class AIEventEndEventInfoX
    {
        public int EventItemIDFailed;

        public List<Sprite> Sprites = new List<Sprite>();

        public List<string> Titles = new List<string>();

        public List<string> Descriptions = new List<string>();

        public List<string> Hints = new List<string>();

        public List<string> Lists = new List<string>();

        public List<string> AIDefendKeys = new List<string>();

        /// <summary>
        /// Defaults to 7200 unless overridden by serialized data.
        /// </summary>
        public float EndEventTime = 7200f;
    }

    [Serializable]
    public class AIEventEnvironmentEventInfoX
    {
        public string EventType;

        public string EventKey;
    }
}

public class ItemAIEventAnswerOptionSection
{
    public List<ItemAIEventAnswerOption> ItemAIEventAnswerOptions = new List<ItemAIEventAnswerOption>();
}

public class ItemAIEventAnswerOption
{
    public string Title;

    public byte Type;

    public bool IsHighLight;

    /// <summary>
    /// List of end-event indices attached to this option.
    /// </summary>
    public List<int> EnabledOnEndEventIndices = new List<int>();
}

/// <summary>
/// Adds no members of its own beyond ItemAIEvent.
/// </summary>
public class ItemAIEventLightingStrikeBC : ItemAIEvent
{
}
