/*
 * Static helpers for Unity: text and number formatting, list wrap-around and shuffling,
 * depth-first walks of a Transform hierarchy that set properties or collect components, and
 * stepping a value toward a target. The nested Want classes keep a current value next to a wanted
 * one: callers edit the wanted value, IsChange reports a pending difference, SetCurrentFromWant
 * commits it and, where present, Reset discards it. Save and Load copy both values to and from
 * save objects. TransformSave records a transform in local or world space and reapplies it.
 */
using UnityEngine;
using System.Collections.Generic;

public static partial class Tools
{
    public static string GetVectorString(Vector3 v)
    {
        // Uses default float formatting, so the decimal separator follows the current culture.
        return "(" + v.x + "," + v.y + "," + v.z + ")";
    }

    public static float FormatAge(float age)
    {
        // Truncates toward zero to two decimals: 3.14159 becomes 314 and then 3.14, and -1.239
        // becomes -1.23. The result is still a float, so it may not be an exact decimal.
        return (int)(age * 100f) / 100f;
    }

    public static long Clamp(long value, long min, long max)
    {
        // If min exceeds max, the second check wins: value 5 with min 10 and max 3 returns 3.
        if (value < min)
            value = min;

        if (value > max)
            value = max;

        return value;
    }

    public static void ShuffleListRandom<T>(List<T> l)
    {
        for (int i = 0; i < l.Count; i++)
        {
            // Unity's integer Random.Range excludes its upper bound, so randi falls in [i,
            // Count-1]. An element may swap with itself, and each position is drawn only from the
            // part not yet fixed.
            int randi = Random.Range(i, l.Count);
            T temp = l[i];
            T temp1 = l[randi];
            l[i] = temp1;
            l[randi] = temp;
        }
    }

    public static int GetNextMemeberOfListRepeat<T>(List<T> list, int currentIndex, bool isNext)
    {
        // Returns an index, not an element. With Count 3, next from 2 gives 0 and previous from 0
        // gives 2. On an empty list it returns 0 going forward and -1 going back.
        currentIndex = isNext ? currentIndex + 1 : currentIndex - 1;

        if (currentIndex < 0)
            currentIndex = list.Count - 1;
        else if (currentIndex >= list.Count)
            currentIndex = 0;

        return currentIndex;
    }

    public static float GetLowestKeyValueOfAnimaltionCurve(AnimationCurve a)
    {
        // An empty curve returns float.MaxValue.
        float lowest = float.MaxValue;
        foreach (Keyframe kf in a.keys)
        {
            if (kf.value < lowest)
                lowest = kf.value;
        }

        return lowest;
    }

    public static float GetHighestKeyValueOfAnimaltionCurve(AnimationCurve a)
    {
        // Holds the running maximum despite its name; an empty curve returns float.MinValue.
        float lowest = float.MinValue;
        foreach (Keyframe kf in a.keys)
        {
            if (kf.value > lowest)
                lowest = kf.value;
        }

        return lowest;
    }

    public static void SetAllShaders(Transform transform, Shader shader)
    {
        Renderer renderer = transform.GetComponent<Renderer>();
        if (renderer != null)
        {
            // renderer.materials gives this renderer its own material instances, so the shared
            // materials keep their shader.
            foreach(Material mat in renderer.materials)
            {
                mat.shader = shader;
            }
        }

        foreach (Transform child in transform)
        {
            SetAllShaders(child, shader);
        }
    }

    /// <summary>
    /// Sets the root first and then every descendant, depth first.
    /// </summary>
    public static void SetAllLayers(Transform transform, int layer)
    {
        transform.gameObject.layer = layer;

        foreach (Transform child in transform)
        {
            SetAllLayers(child, layer);
        }
    }

    public static void SetRecieveShadows(Transform transform, bool recieve)
    {
        Renderer r = transform.GetComponent<Renderer>();

        if (r != null)
        {
            r.receiveShadows = recieve;
        }

        foreach (Transform child in transform)
        {
            SetRecieveShadows(child, recieve);
        }
    }

    /// <summary>
    /// Pre-order search: the root is checked first, the first match in depth-first order wins, and
    /// null means no match.
    /// </summary>
    public static Transform TranformDeepFind(Transform transform, string name)
    {
        if (transform.name == name)
            return transform;

        foreach (Transform child in transform)
        {
            Transform t = TranformDeepFind(child, name);
            if (t != null)
                return t;
        }

        return null;
    }


    /// <summary>
    /// Appends without clearing the list, in the order root first and then children depth first;
    /// each object adds at most one component.
    /// </summary>
    public static void GetAllComponentsOfType<T>(Transform transform, List<T> list)
    {
        T meshRenderer = transform.GetComponent<T>();
        if (meshRenderer != null)
        {
            list.Add(meshRenderer);
        }
        foreach (Transform child in transform)
        {
            GetAllComponentsOfType(child, list);
        }
    }

    /// <summary>
    /// The root's system comes first, followed by descendants depth first, and the list is appended
    /// to, not cleared.
    /// </summary>
    public static void GetAllParticleSystems(Transform transform, List<ParticleSystem> list)
    {
        ParticleSystem ps = transform.GetComponent<ParticleSystem>();
        if (ps != null)
        {
            list.Add(ps);
        }
        foreach (Transform child in transform)
        {
            GetAllParticleSystems(child, list);
        }
    }

    public static void GetAllMeshRenderers(Transform transform, List<Renderer> list)
    {
        MeshRenderer meshRenderer = transform.GetComponent<MeshRenderer>();
        NotThis notThis = transform.GetComponent<NotThis>();
        // An object carrying NotThis is skipped, but its children are still visited.
        if (meshRenderer != null && notThis == null)
        {
            list.Add(meshRenderer);
        }
        foreach (Transform child in transform)
        {
            GetAllMeshRenderers(child, list);
        }
    }

    public static void GetAllSkinnedMeshRenderers(Transform transform, List<Renderer> list)
    {
        SkinnedMeshRenderer meshRenderer = transform.GetComponent<SkinnedMeshRenderer>();
        NotThis notThis = transform.GetComponent<NotThis>();
        if (meshRenderer != null && notThis == null)
        {
            list.Add(meshRenderer);
        }
        foreach (Transform child in transform)
        {
            GetAllSkinnedMeshRenderers(child, list);
        }
    }

    public static void GetAllColliders(Transform transform, List<Collider> list)
    {
        Collider collider = transform.GetComponent<Collider>();
        if (collider != null)
        {
            list.Add(collider);
        }
        foreach (Transform child in transform)
        {
            GetAllColliders(child, list);
        }
    }

    public static T GetRandomListElement<T>(List<T> list)
    {
        // Needs a non-empty list; with Count 0 the range yields 0, which is out of range.
        return list[Random.Range(0, list.Count)];
    }

    public static float NearToValue(float currentValue, float wantValue, float speed)
    {
        if (currentValue < wantValue)
        {   
            // The step is speed times NTTimeManager.DELTAC0 times 60, clamped so it never
            // overshoots. Once clamped to wantValue, the second branch below does not run.
            currentValue += speed * NTTimeManager.DELTAC0 * 60;
            
            if (currentValue > wantValue)
                currentValue = wantValue;
        }

        if (currentValue > wantValue)
        {
            currentValue -= speed * NTTimeManager.DELTAC0 * 60;
            
            if (currentValue < wantValue)
                currentValue = wantValue;
        }


        return currentValue;
    }

    public static float NearToValueAsync(float currentValue, float wantValue, float speed)
    {
        if (currentValue < wantValue)
        {
            // Same as NearToValue but stepped by Time.deltaTime, so at 60 frames per second each
            // call moves about speed.
            currentValue += speed * Time.deltaTime * 60;

            if (currentValue > wantValue)
                currentValue = wantValue;
        }

        if (currentValue > wantValue)
        {
            currentValue -= speed * Time.deltaTime * 60;

            if (currentValue < wantValue)
                currentValue = wantValue;
        }

        return currentValue;
    }

    public static T GetNextOfList<T>(List<T> list, T t)
    {
        // IndexOf finds the first equal element. A missing element gives default(T), and the last
        // element wraps to the first.
        int index = list.IndexOf(t);

        if (index == -1)
            return default(T);

        if (index == list.Count - 1)
            return list[0];
        else
            return list[index + 1];
    }

    public static T GetPrevOfList<T>(List<T> list, T t)
    {
        int index = list.IndexOf(t);

        // A missing element gives default(T), and the first element wraps to the last.
        if (index == -1)
            return default(T);

        if (index == 0)
            return list[list.Count - 1];
        else
            return list[index - 1];
    }

    public static T GetRandomValueOfEnum<T>(int startIndex = 0)
    {
        // Values come in Enum.GetValues order, by underlying value, so startIndex skips that many
        // values from the front.
        System.Array values = System.Enum.GetValues(typeof(T));

        return (T)values.GetValue(TRandom.Range(startIndex, values.Length));
    }

    public static string CreateCommaString(List<string> names)
    {
        // With ["a", "b", "c"] this returns "a, b, c"; an empty list returns an empty string.
        if (names.Count == 1)
            return names[0];

        string namesFinal = string.Empty;
        for (int i = 0; i < names.Count; i++)
        {
            if (i == names.Count - 1)
            {
                namesFinal = namesFinal + names[i];
            }
            else
            {
                namesFinal = namesFinal + names[i] + ", ";
            }
        }
        return namesFinal;
    }

    private static void Start()
    {
        float v = 2;
        float d = 2;
        float g = 10;

        for (int i = 0; i < 10; i++)
        {
            float result = MakeIteration(i, g, v, d);
        }

    }

    private static float MakeIteration(int iterations, float v, float d, float g)
    {
        float finalResult = 0;

        if (iterations == 0)
            return v;

        finalResult += v * PowOfSelf(d, iterations);

        for (int i = 0; i < iterations; i++)
        {
            finalResult += g * PowOfSelf(d, iterations - i);
        }

        return finalResult;
    }

    private static float PowOfSelf(float v, int iterations)
    {
        if (iterations == 0)
            return 0;

        float final = v;

        for (int i = 1; i < iterations; i++)
        {
            final *= v;
        }

        return final;
    }

    public static bool CompColor32(Color32 c0, Color32 c1)
    {
        // Equal only when all four channels match exactly.
        if (c0.r == c1.r && c0.g == c1.g && c0.b == c1.b && c0.a == c1.a)
            return true;
        else
            return false;
    }

    // Structures //
    public partial class TransformSave
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;

        public TransformSave()
        {
        }

        public void SaveTransform(Transform transform, bool isLocal)
        {
            if (isLocal)
            {
                Position = transform.localPosition;
                Rotation = transform.localRotation;
                Scale = transform.localScale;
            }
            else
            {
                // Scale is always local, since Unity's world scale, lossyScale, is read-only.
                Position = transform.position;
                Rotation = transform.rotation;
                Scale = transform.localScale;
            }
        }

        public void SetTransform(Transform transform, bool isLocal)
        {
            if (isLocal)
            {
                transform.localPosition = Position;
                transform.localRotation = Rotation;
                transform.localScale = Scale;
            }
            else
            {
                transform.position = Position;
                transform.rotation = Rotation;
                transform.localScale = Scale;
            }
        }
    }

    public class WantBool
    {
        /// <summary>
        /// Both values start true with the parameterless constructor.
        /// </summary>
        public bool CurrentValue = true;
        public bool WantValue = true;

        public WantBool()
        {
        }

        public WantBool(bool value)
        {
            CurrentValue = value;
            WantValue = value;
        }

        public void Init(bool value)
        {
            CurrentValue = value;
            WantValue = value;
        }

        public bool IsChange()
        {
            // True while a wanted value is waiting to be committed.
            return CurrentValue != WantValue;
        }

        public void Reset()
        {
            // Discards the pending change by making the wanted value match the current one.
            WantValue = CurrentValue;
        }

        public void SetCurrentFromWant()
        {
            CurrentValue = WantValue;
        }

        public SaveWantBool Save()
        {
            return new SaveWantBool()
            {
                CurrentValue = CurrentValue,
                WantValue = WantValue
            };
        }

        public void Load(SaveWantBool save)
        {
            CurrentValue = save.CurrentValue;
            WantValue = save.WantValue;
        }
    }

    public class WantInt
    {
        public int CurrentValue;
        public int WantValue;

        public WantInt()
        {
        }

        public void Init(int value)
        {
            CurrentValue = value;
            WantValue = value;
        }

        public bool IsChange()
        {
            return CurrentValue != WantValue;
        }

        public void SetCurrentFromWant()
        {
            CurrentValue = WantValue;
        }

        public SaveWantInt Save()
        {
            return new SaveWantInt()
            {
                CurrentValue = CurrentValue,
                WantValue = WantValue
            };
        }

        public void Load(SaveWantInt save)
        {
            CurrentValue = save.CurrentValue;
            WantValue = save.WantValue;
        }
    }

    public class WantFloat
    {
        public float CurrentValue;
        public float WantValue;

        public WantFloat()
        {
        }

        public void Init(float value)
        {
            CurrentValue = value;
            WantValue = value;
        }

        public bool IsChange()
        {
            // Exact float comparison: any tiny difference counts as a change, and a NaN value
            // always reports a change.
            return CurrentValue != WantValue;
        }

        public void SetCurrentFromWant()
        {
            CurrentValue = WantValue;
        }

        public SaveWantFloat Save()
        {
            return new SaveWantFloat()
            {
                CurrentValue = CurrentValue,
                WantValue = WantValue
            };
        }

        public void Load(SaveWantFloat save)
        {
            CurrentValue = save.CurrentValue;
            WantValue = save.WantValue;
        }
    }

    public partial class WantColor32
    {
        public Color32 CurrentValue;
        public Color32 WantValue;

        /// <summary>
        /// Starts both values as zero in every channel, so IsChange starts false.
        /// </summary>
        public WantColor32()
        {
            CurrentValue = new Color32(0, 0, 0, 0);
            WantValue = new Color32(0, 0, 0, 0);
        }

        public void Init(Color32 value)
        {
            CurrentValue = value;
            WantValue = value;
        }

        public bool IsChange()
        {
            // Compares channel by channel through CompColor32.
            return !CompColor32(CurrentValue, WantValue);
        }

        public void SetCurrentFromWant()
        {
            CurrentValue = WantValue;
        }
        public void Reset()
        {
            WantValue = CurrentValue;
        }

        public SaveWantColor32 Save()
        {
            return new SaveWantColor32()
            {
                CurrentValue = CurrentValue,
                WantValue = WantValue
            };
        }

        public void Load(SaveWantColor32 save)
        {
            CurrentValue = save.CurrentValue;
            WantValue = save.WantValue;
        }
    }

    public class WantItem
    {
        public Item CurrentValue;
        public Item WantValue;

        public WantItem()
        {
        }

        public void Init(Item value)
        {
            CurrentValue = value;
            WantValue = value;
        }

        public bool IsChange()
        {
            // Uses Item's != operator.
            return CurrentValue != WantValue;
        }

        public void SetCurrentFromWant()
        {
            CurrentValue = WantValue;
        }

        public SaveWantItem Save()
        {
            return new SaveWantItem()
            {
                CurrentValue = CurrentValue == null ? -1 : CurrentValue.PSIItem.ID,
                WantValue = WantValue == null ? -1 : WantValue.PSIItem.ID
            };
        }

        public void Load(SaveWantItem save)
        {
            CurrentValue = save.CurrentValue == -1 ? null : ItemDataBase.GetItemByID(save.CurrentValue);
            WantValue = save.WantValue == -1 ? null : ItemDataBase.GetItemByID(save.WantValue);
        }
    }

    public class WantTimeSchedule
    {
        /// <summary>
        /// 24 is only the initial capacity; both lists start with no entries until Init or Load
        /// fills them.
        /// </summary>
        public List<int> CurrentTimeSlots = new List<int>(24);
        public List<int> WantTimeSlots = new List<int>(24);
        public int TypesCount = 1;//For Instance - GOOD, OK, BAD - this value will equal 3

        public WantTimeSchedule()
        {
        }

        public void Init(int typesCount, List<int> timeSlots)
        {
            // Copies the given list, so later edits to timeSlots do not reach the schedule.
            CurrentTimeSlots = new List<int>(timeSlots);
            WantTimeSlots = new List<int>(timeSlots);
            TypesCount = typesCount;
        }

        public bool IsChange()
        {
            // Walks CurrentTimeSlots, so WantTimeSlots must be at least as long.
            for (int i = 0; i < CurrentTimeSlots.Count; i++)
            {
                if (CurrentTimeSlots[i] != WantTimeSlots[i])
                {
                    return true;
                }
            }

            return false;
        }

        public void SetCurrentFromWant()
        {
            for (int i = 0; i < WantTimeSlots.Count; i++)
            {
                CurrentTimeSlots[i] = WantTimeSlots[i];
            }
        }

        public int[] ConvertToIntWantList()
        {
            int[] list = new int[WantTimeSlots.Count];

            for (int i = 0; i < WantTimeSlots.Count; i++)
            {
                list[i] = WantTimeSlots[i];
            }
            return list;
        }

        public void ConvertFromIntWantList(int[] a)
        {
            // Writes by index and does not grow the list, so a must be no longer than
            // WantTimeSlots.
            for (int i = 0; i < a.Length; i++)
            {
                WantTimeSlots[i] = a[i];
            }
        }

        public int[] ConvertToIntCurrentList()
        {
            int[] list = new int[CurrentTimeSlots.Count];

            for (int i = 0; i < CurrentTimeSlots.Count; i++)
            {
                list[i] = CurrentTimeSlots[i];
            }
            return list;
        }

        public void ConvertFromIntCurrentList(int[] a)
        {
            // As with the wanted list, a must be no longer than CurrentTimeSlots.
            for (int i = 0; i < a.Length; i++)
            {
                CurrentTimeSlots[i] = a[i];
            }
        }

        public void SetWantValueOnIndex(int index, int value)
        {
            // Wraps at either end instead of taking a remainder: with TypesCount 3, value 2 plus 1
            // gives 0 and 0 minus 1 gives 2, but 2 plus 2 also gives 0.
            int res = WantTimeSlots[index] + value;
            if (res < 0)
            {
                res = TypesCount - 1;
            }
            else if (res > TypesCount - 1)
            {
                res = 0;
            }
            WantTimeSlots[index] = res;
        }

        public SaveWantTimeSchedule Save()
        {
            return new SaveWantTimeSchedule()
            {
                IsInit = true,
                CurrentTimeSlots = CurrentTimeSlots,
                WantTimeSlots = WantTimeSlots,
                TypesCount = TypesCount
            };
        }

        public void Load(SaveWantTimeSchedule save)
        {
            // A save whose IsInit is false leaves the schedule unchanged.
            if (save.IsInit == false)
                return;

            CurrentTimeSlots = save.CurrentTimeSlots;
            WantTimeSlots = save.WantTimeSlots;
            TypesCount = save.TypesCount;
        }
    }
}
