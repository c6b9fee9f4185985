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
            // Stops only on exact 0 or 1; the value is not clamped, so a step past either end
            // leaves it outside that range and it keeps moving.
            if (CurrentTransition == 0 && IsUp == false)
            {
                return;
            }

            if (CurrentTransition == 1 && IsUp == true)
            {
                return;
            }
            // The operator binds so that only the downward step is scaled by DELTA; the upward
            // step adds Speed unscaled.
            CurrentTransition += IsUp ? Speed : -Speed * NTTimeManager.DELTA;
        }
    }
}
