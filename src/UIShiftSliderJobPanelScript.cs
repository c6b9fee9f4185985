/*
 * Stacks registered rects in a column and slides each toward its slot. Entry i aims at y =
 * i·(Height + Abs) and moves at SlideSpeed units per second without overshooting. New rects start
 * at y 600 and slide down, and removing one shifts later entries up a slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class UIShiftSliderJobPanelScript : MonoBehaviour
{
    [SerializeField]
    public Transform Transform;

    [SerializeField]
    public float Height = 50;

    [SerializeField]
    public float Abs = 2.5f;

    [SerializeField]
    public float SlideSpeed = 50;

    public List<SliderStruct> SliderStructs = new List<SliderStruct>();

    public void AddRectTransform(RectTransform rectTransform)
    {
        for (int i = 0; i < SliderStructs.Count; i++)
        {
            // A rect already in the list is not added twice.
            if (this.SliderStructs[i].RectTransform == rectTransform)
            {
                return;
            }
        }

        SliderStruct sliderStruct = new SliderStruct()
        {
            RectTransform = rectTransform,
            CurrentPosition = new Vector2(0, 600)
        };

        this.SliderStructs.Add(sliderStruct);
    }

    public void RemoveRectTransform(RectTransform rectTransform)
    {
        for (int i = 0; i < SliderStructs.Count; i++)
        {
            if (this.SliderStructs[i].RectTransform == rectTransform)
            {
                this.SliderStructs.RemoveAt(i);
                return;
            }
        }
    }


    private void Update()
    {
        for (int i = 0; i < SliderStructs.Count; i++)
        {
            // Example: with Height 50 and Abs 2.5, index 2 aims at y 105.
            float offWantPosY = i * Height + i * Abs;

            // x stays at 0, the value set when the entry was added.
            Vector2 posCurrent = SliderStructs[i].CurrentPosition;

            if (posCurrent.y < offWantPosY)
            {
                posCurrent.y += Time.deltaTime * SlideSpeed;

                if (posCurrent.y > offWantPosY)
                {
                    posCurrent.y = offWantPosY;
                }
            }
            else if (posCurrent.y > offWantPosY)
            {
                // Example: going from the starting y 600 to slot 0 at SlideSpeed 50 takes 12
                // seconds.
                posCurrent.y -= Time.deltaTime * SlideSpeed;
                if (posCurrent.y < offWantPosY)
                {
                    posCurrent.y = offWantPosY;
                }
            }

            // SliderStruct is a class, so this updates the entry stored in the list.
            SliderStructs[i].CurrentPosition = posCurrent;
            SliderStructs[i].RectTransform.anchoredPosition = posCurrent;
        }
    }

    public partial class SliderStruct
    {
        public Vector2 CurrentPosition;

        public RectTransform RectTransform;
    }
}
