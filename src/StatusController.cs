/*
 * Base MonoBehaviour for anything with health that can be hit: creatures, buildings, trees,
 * plants, rocks and item containers. Init stores the owning object and points every hit listener
 * back at this controller, which is how the static helpers turn a raycast hit or collider into a
 * controller. Type checks on ReferencedObject give the identity, name and typed view. Save and
 * Load copy the state, health and last-hit fields, and most of the status queries are virtual
 * defaults for subclasses to override.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusController : MonoBehaviour
{
    /// <summary>
    /// Written to and read from saves as the State field.
    /// </summary>
    public enum STATE { ALIVE = 0, IMMOBILIZED = 1, DEAD = 2 }

    /// <summary>
    /// Set by Init; its runtime type decides what GetNTIdentity, GetName and GetAs return.
    /// </summary>
    public object ReferencedObject;
    [SerializeField]
    public Transform TransformAimMiddlePoint, TransformIconMiddlePoint;
    /// <summary>
    /// Each listener gets a reference back to this controller in Init, so hits on their colliders
    /// resolve to it.
    /// </summary>
    [SerializeField]
    public List<StatusControllerHitListener> StatusControllerHitListeners = new List<StatusControllerHitListener>();
    [SerializeField]
    public float MaxHealth = 300;

    /// <summary>
    /// Not set by Init; Load or ReInitHealth fills it in.
    /// </summary>
    public float CurrentHealth;
    /// <summary>
    /// Both start at -1 until a hit is recorded or loaded.
    /// </summary>
    public int OwnerIDLastHit = -1, NTIdentityIDLastHit = -1;
    public long TimeStampLastHit;
    public NpcAttributeManager.SKILL_TYPE SkillTypeLastHit;
    public bool IsDestroyed;
    public StatusController.STATE State;

    public static bool IsSCDestroyed(StatusController s) {
        // Unity's == treats a destroyed object as null, so this also catches controllers whose
        // GameObject is gone.
        return s == null || s.IsDestroyed;
    }

    /// <summary>
    /// Subclasses call this first through base.Init, so the listeners are wired before any subclass
    /// setup.
    /// </summary>
    public virtual void Init(object referencedObject, long timeStamp) {
        ReferencedObject = referencedObject;
        
        foreach (StatusControllerHitListener s in StatusControllerHitListeners) {
            s.Init(this);
        }
    }

    /// <summary>
    /// Mirrors Load field for field.
    /// </summary>
    public void Save(SaveStatusController save)
    {
        save.State = State;
        save.CurrentHealth = CurrentHealth;

        save.OwnerIDLastHit = OwnerIDLastHit;
        save.NTIdentityIDLastHit = NTIdentityIDLastHit;
        save.TimeStampLastHit = TimeStampLastHit;
        save.SkillTypeLastHit = SkillTypeLastHit;

        save.IsDestroyed = IsDestroyed;
    }

    public void Load(SaveStatusController save)
    {
        State = save.State;
        CurrentHealth = save.CurrentHealth;

        OwnerIDLastHit = save.OwnerIDLastHit;
        NTIdentityIDLastHit = save.NTIdentityIDLastHit;
        TimeStampLastHit = save.TimeStampLastHit;
        SkillTypeLastHit = save.SkillTypeLastHit;

        IsDestroyed = save.IsDestroyed;
    }

    public virtual void UpdateStatusController() {
        
    }

    public float GetLocalYOffset()
    {
        if(TransformAimMiddlePoint != null && ReferencedObject is Creature) {
            // Scales the aim point's local height by the creature's scale; for example, 0.8 at
            // scale 1.5 gives 1.2. With no aim point the offset is a fixed 0.1.
            return TransformAimMiddlePoint.localPosition.y * ((Creature)ReferencedObject).transform.localScale.y;
        }
        else if (TransformAimMiddlePoint != null)
        {
            return TransformAimMiddlePoint.localPosition.y;
        }
        else
        {
            return 0.1f;
        }
    }

    public virtual Vector3 GetHeadMiddlePosition() {
        // Both this and GetAimMiddlePosition need TransformAimMiddlePoint to be set.
        return TransformAimMiddlePoint.position;
    }

    public virtual Vector3 GetAimMiddlePosition()
    {
        return TransformAimMiddlePoint.position;
    }

    public virtual Vector3 GetIconMiddlePosition() {
        if(TransformIconMiddlePoint != null) {
            return TransformIconMiddlePoint.position;
        }
        // Falls back to the controller's own position when there is no icon point.
        return transform.position;
    }

    public virtual T GetAs<T>() {
        if (ReferencedObject is T) {
            return (T)ReferencedObject;
        }
        // Returns the default for a type that doesn't match, which is null for reference types.
        return default(T);
    }

    public virtual NTIdentity GetNTIdentity()
    {
        // The first matching type wins; any other object, or none, gives null.
        if (ReferencedObject is Creature)
        {
            return ((Creature)ReferencedObject).NTIdentity;
        }
        else if (ReferencedObject is BuildComponent)
        {
            return ((BuildComponent)ReferencedObject).NTIdentity;
        }
        else if (ReferencedObject is TerrainTree)
        {
            return ((TerrainTree)ReferencedObject).NTIdentity;
        }
        else if (ReferencedObject is TerrainPlant)
        {
            return ((TerrainPlant)ReferencedObject).NTIdentity;
        }
        else if (ReferencedObject is TerrainRock)
        {
            return ((TerrainRock)ReferencedObject).NTIdentity;
        }
        else if (ReferencedObject is ItemContainer)
        {
            return ((ItemContainer)ReferencedObject).NTIdentity;
        }
        else
        {
            return null;
        }
    }

    public virtual int GetNTIdentityID()
    {
        NTIdentity ntIDDamageDealer = GetNTIdentity();

        if (ntIDDamageDealer != null)
        {
            return ntIDDamageDealer.ID;
        }

        // -1 means no identity; GetOwnerID uses -2 for the same case.
        return -1;
    }

    public virtual int GetOwnerID()
    {
        NTIdentity ntIDDamageDealer = GetNTIdentity();

        if (ntIDDamageDealer != null)
        {
            return ntIDDamageDealer.OwnerID;
        }

        return -2;
    }

    public virtual string GetName() {
        // The "as" tests depend on these types converting to bool, so null or a failed cast counts
        // as false. Types not listed, such as TerrainRock, which GetNTIdentity does handle, fall
        // through to "unknown".
        if (ReferencedObject as Creature) {
            return ((Creature)ReferencedObject).CreatureControlInfo.FirstName;
        }
        else if (ReferencedObject as BuildComponent)
        {
            return ((BuildComponent)ReferencedObject).ItemBuildComponent.PSIItem.Title;
        }
        else if (ReferencedObject is TerrainTree)
        {
            return ((TerrainTree)ReferencedObject).ItemTerrainTree.PSIItem.Title;
        }
        else if (ReferencedObject is TerrainPlant)
        {
            return ((TerrainPlant)ReferencedObject).ItemTerrainPlant.PSIItem.Title;
        }
        else if (ReferencedObject is ItemContainer)
        {
            return ((ItemContainer)ReferencedObject).ItemSlot.ItemUnit.GetMsgString();
        }


        return "unknown";
    }

    public virtual void SetIsBlockedAll(bool isBlockedAll) { }
    public virtual bool IsBlockedAll() { return false; }
    public virtual bool IsAlive() { return false; }
    public virtual bool IsImmobilized() { return false; }
    public virtual bool IsDead() { return false; }
    public virtual bool IsAfterImmobilized() { return false; }
    public virtual bool IsInBreakDown() { return false; }
    public virtual bool IsInBreakDownRS() { return false; }
    public virtual bool IsInActiveJump() { return false; }
    public virtual bool IsInJump() { return false; }
    /// <summary>
    /// The only status query here with a real default: it returns the stored flag.
    /// </summary>
    public virtual bool IsDestroyedd() { return IsDestroyed; }
    public virtual ItemContainer GetItemContainer() { return null; }
    public virtual bool IsBurning() { return false; }
    /// <summary>
    /// For example, 150 of 300 gives 0.5; health above the maximum is clamped to 1.
    /// </summary>
    public virtual float GetHealthValue01() { return Mathf.Clamp01(CurrentHealth / MaxHealth); }
    
    public virtual float GetDamageDone() {
        // Never negative: health of 350 with a maximum of 300 gives 0.
        return Mathf.Clamp(MaxHealth - CurrentHealth, 0, float.MaxValue);
    }

    public virtual void ReInitHealth(float maxHealth) { MaxHealth = maxHealth; CurrentHealth = MaxHealth; }
    /// <summary>
    /// Exact float comparison, so health that is only nearly full counts as not full.
    /// </summary>
    public virtual bool IsMaxHealth() { return CurrentHealth == MaxHealth; }
    public virtual void SetAllSpeeds(float speed) { }

    /// <summary>
    /// Returns a new default instance on each call.
    /// </summary>
    public virtual PSIItemDefenceInfo GetItemDefenceInfo() { return new PSIItemDefenceInfo(); }

    public virtual TerrainBlock GetTerrainBlockOfStatusController()
    {
        return null;
    }

    #region static methods
    public static StatusController GetStatusControllerOfObject(object referencedObject)
    {
        if (referencedObject == null)
        {
            return null;
        }

        // Checks go in order and the first match wins; any other type returns null.
        if(referencedObject as Animal)
        {
            return ((Animal)referencedObject).AnimalStatusController;
        }
        else if(referencedObject as Npc)
        {
            return ((Npc)referencedObject).NpcStatusController;
        }
        else if (referencedObject as BuildComponent)
        {
            return ((BuildComponent)referencedObject).BuildComponentStatusController;
        }
        else if (referencedObject as TerrainPlant)
        {
            return ((TerrainPlant)referencedObject).TerrainPlantStatusController;
        }
        else if (referencedObject as ItemContainer)
        {
            return ((ItemContainer)referencedObject).ItemContainerStatusController;
        }
        else if (referencedObject as TerrainTree)
        {
            return ((TerrainTree)referencedObject).TerrainTreeStatusController;
        }

        return null;
    }

    public static StatusController GetStatusControllerOfNTIdentityID(int ntIdentityID)
    {
        // Resolves the identity ID to its object, then maps it the same way as
        // GetStatusControllerOfObject.
        var referencedObject = NTIdentityManager.GetObjectAs<object>(ntIdentityID);

        return GetStatusControllerOfObject(referencedObject);
    }

    public static BuildComponentBase IsHitBuildComponentBase(RaycastHit hit)
    {
        BuildComponentBase returnValue = IsHitBuildComponent(hit);

        if (returnValue == null)
        {
            // When no regular building controller was hit, the hit is checked again for a
            // pre-building.
            returnValue = BuildComponentStatusControllerPre.IsHitBuildComponentPre(hit);
        }

        return returnValue;
    }

    public static BuildComponent IsHitBuildComponent(RaycastHit hit)
    {
        StatusController statusController = IsHitStatusController(hit);

        BuildComponent returnValue = null;
        // Only controllers that are BuildComponentStatusControllers count, and their
        // ReferencedObject is then taken to be a BuildComponent.
        if (statusController as BuildComponentStatusController)
        {
            returnValue = (BuildComponent)statusController.ReferencedObject;
        }

        return returnValue;
    }

    public static StatusController IsHitStatusController(RaycastHit hit) {
        return IsHitStatusControllerComponent(hit.collider);
    }
	
	public static StatusController IsHitStatusController(Collider collider) {
        return IsHitStatusControllerComponent(collider);
    }

    public static StatusController IsHitStatusControllerComponent(Component component)
    {
        // Looks for the listener only on the collider's own GameObject; without one, or with no
        // collider, it returns null.
        if (component != null && component.GetComponent<StatusControllerHitListener>() != null)
        {
            return component.GetComponent<StatusControllerHitListener>().StatusController;
        }

        return null;
    }
    #endregion
}
