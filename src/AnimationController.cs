using UnityEngine;


public class AnimationController : MonoBehaviour
{
    [SerializeField]
    public Animator Animator;



    /// <summary>
    /// Moves a layer's transition value toward 1 when IsUp is set, or toward 0 otherwise.
    /// </summary>
    protected class LayerWeighter
    {
        public int Layer;
        public float CurrentTransition = 0f;
        public bool IsUp;
        public float Speed;


        public void Update()
        {
            // Stops only on exact 0 or 1; the value is clamped to that range, so a step past either end
            // lands exactly on it and it stops moving.
            if (CurrentTransition == 0 && IsUp == false)
            {
                return;
            }

            if (CurrentTransition == 1 && IsUp == true)
            {
                return;
            }
            // Both the upward and the downward step are scaled by DELTA.
            CurrentTransition = Mathf.Clamp01(CurrentTransition + (IsUp ? Speed : -Speed) * NTTimeManager.DELTA);
        }
    }
}
