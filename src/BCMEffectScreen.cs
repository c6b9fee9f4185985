/*
 * Drives text screens each frame from the BCM's power and use state. Without valid power all
 * screens are blank; while in use they type out ProgramString over the cooldown timer's cycle;
 * otherwise they show msgDefault. Whenever power is invalid or the effect is not in use, the timer
 * is set back to its minimum, so the next run starts from the beginning. SetFixedProgramString
 * replaces the text and switches to showing it whole. Init clears the screens and stores the BCM,
 * which Update needs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;

public class BCMEffectScreen : BCMEffectBase
{
    /// <summary>
    /// One screen: a background mesh and its text, shown or hidden together.
    /// </summary>
    [Serializable]
    private class ScreenController
    {
        [SerializeField]
        public MeshRenderer MeshRendererBack;
        [SerializeField]
        public TextMeshPro TextScreen;

        public ScreenController()
        {
        }

        public void SetVisible(bool isVisible)
        {
            this.MeshRendererBack.enabled = isVisible;
            this.TextScreen.enabled = isVisible;
        }
        public void Init()
        {
            this.TextScreen.text = string.Empty;
        }
    }

    [SerializeField]
    private List<ScreenController> screenControllers = new List<ScreenController>();

    [SerializeField]
    private int MaxLines = 13;

    [SerializeField]
    private string msgDefault;

    [SerializeField]
    [TextArea]
    private string ProgramString = string.Empty;

    [SerializeField]
    private NTTimerCoolDown NTTimerCoolDown = new NTTimerCoolDown(10000L);
    public bool ShowWholeString;

    private BCM bcm;

    public BCMEffectScreen() : base()
    {
    }

    #region Init
    public override void Init(BCM bcm)
    {
        base.Init(bcm);
        foreach (ScreenController sc in this.screenControllers)
        {
            sc.Init();
        }
        this.bcm = bcm;
    }

    #endregion Init
    #region Update

    public override void SetInUse(bool isInUse)
    {
        base.SetInUse(isInUse);
    }

    public override void SetSpeed(float speed)
    {
        base.SetSpeed(speed);
    }

    private void Update()
    {
        if (!bcm.IsPowerValid())
        {
            UpdateNull();
            this.NTTimerCoolDown.SetMin();
        }
        else if (IsInUse)
        {
            NTTimerCoolDown.Update();
            NTTimerCoolDown.CheckWithReset();
            UpdateProgram(NTTimerCoolDown.GetValue01());
        }
        else
        {
            UpdateDefault();
            this.NTTimerCoolDown.SetMin();
        }
    }

    private void UpdateNull()
    {
        for (int i = 0; i < this.screenControllers.Count; i++)
        {
            this.screenControllers[i].TextScreen.text = string.Empty;
        }
    }
    private void UpdateDefault()
    {
        string text = this.msgDefault;
        for (int i = 0; i < this.screenControllers.Count; i++)
        {
            this.screenControllers[i].TextScreen.text = text;
        }
    }

    public void SetFixedProgramString(string key)
    {
        // This class only ever sets the flag, so from then on the screen shows the full text.
        ShowWholeString = true;
        ProgramString = key;
    }

    private void UpdateProgram(float factor)
    {
        string text = string.Empty;
        if (ShowWholeString)
        {
            text = ProgramString;
        }
        else
        {
            // The number of characters shown, rounded and kept to at least one. Example: 200
            // characters at factor 0.25 shows the first 50.
            int i = Mathf.Clamp((int)Mathf.Round (factor * (float)ProgramString.Length), 1, ProgramString.Length);
            for (int j = 0; j < i; j++)
            {
                text += ProgramString[j];
            }
            // Scrolls the view by walking back from the end and cutting after the (MaxLines - 1)th
            // newline, so at most MaxLines lines remain. With the default of 13, a text of 20
            // lines keeps its last 13.
            int lines = 0;
            for (int j = text.Length - 1; j >= 0; j--)
            {
                if (text[j] == '\n')
                {
                    lines++;
                }
                if (lines == MaxLines - 1)
                {
                    text = text.Substring(j + 1);
                    break;
                }
            }
        }
        for (int i = 0; i < this.screenControllers.Count; i++)
        {
            this.screenControllers[i].TextScreen.text = text;
        }
    }
    #endregion Update

    public override void SetVisible(bool isVisible)
    {
        base.SetVisible(isVisible);
        foreach (ScreenController sc in this.screenControllers)
        {
            sc.SetVisible(isVisible);
        }
    }
}
