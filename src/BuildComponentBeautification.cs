/*
 * Beautification build component tagged with a TYPE value; its init method does nothing.
 */
using UnityEngine;
public class BuildComponentBeautification : BuildComponent
{
    public enum TYPE
    {
        HOUSEPLANT = 0,

        DEMOMONUMENT = 1234
    }

    public TYPE Type;

    public void InitBuildComponentBeautificatio()
    {

    }
}
