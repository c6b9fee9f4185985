/*
 * An unfinished colony stone piece; its init, load and save hooks carry no data of their own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildComponentPreColonyStone : BuildComponentPre
{
    public BuildComponentPreColonyStone()
    {
        
    }

    public void InitBuildComponentPreColonyStone()
    {
    }

    public void LoadBuildComponentPreColonyStone(SaveBuildComponentPreColonyStone save)
    {
        
    }

    public SaveBuildComponentPreColonyStone SaveBuildComponentPreColonyStone()
    {
        SaveBuildComponentPreColonyStone save = new SaveBuildComponentPreColonyStone();

        return save;
    }
}
